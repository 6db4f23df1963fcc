/*
 * Holds the rules for a pink candy, which cannot be touched, takes hits only from neighbours and
 * starts with two lives. It registers with the game's fall-down-finished callbacks. After a hit
 * leaves it with one life, the next finished fall picks a random tile from the board's colour
 * tiles. It destroys that tile's main object and moves the candy there, animated through the view
 * when one exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class PinkCandyLogic : PlayObjectBaseLogic
    {
        PinkCandyUI uiObject;
        /// <summary>
        /// Set by any hit and cleared after a jump, so each jump needs a new hit.
        /// </summary>
        bool gotHit;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);

            objectLives = 2;
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Returning false tells the caller nothing happened; true means a jump has started.
            if (ignoreCreationAndMove || !gotHit || objectLives != 1)
            {
                return false;
            }
            List<Tile> availableItems = new List<Tile>(Board.instance.GetTilesAllColors(true));

            // With fewer than 8 candidate tiles the candy stays where it is and keeps gotHit, so
            // it can try again after a later fall.
            if (availableItems.Count < 8)
                return false;

            Tile selectedTile = availableItems[RandomManager.GetRandom(0, availableItems.Count)];

            // Runs when the projectile lands: it removes the target's main object and then moves
            // the candy onto that tile.
            System.Action myAction = delegate
            {
                selectedTile.GetMainObject().DestroySelfDisableEffect(true, true);
                SetTile(selectedTile);
            };

            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTile, counter, myAction));
            }
            else
            {
                myAction();
            }

            gotHit = false;
            return true;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            gotHit = true;
            if (uiObject != null)
            {
                uiObject.Shake();
            }
            base.OnHit(hitter, counter);
        }


        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.PinkCandy).GetComponent<PinkCandyUI>();
            return uiObject;
        }
    }
}
