/*
 * Defines a clam that sits on a board tile, can't be touched, and is hit through its neighbours.
 * On the first hit it opens, and on the next it shakes and arms itself. After the next fall-down
 * pass it leaps to a random coloured tile, destroys what stands there, and takes that tile over.
 * The hop runs through ClamUI's projectile coroutine when a view exists, and runs at once when
 * there is none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ClamLogic : PlayObjectBaseLogic
    {
        public override void OnCreate()
        {
            base.OnCreate();
            // Registered once at creation, so every fall-down pass calls OnFallDownFinish for as
            // long as this clam stays listed.
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            objectLives = 3;
        }

        /// <summary>
        /// Returns true only when a hop was started. Every other path returns false and leaves
        /// canMove as it was, so an armed clam keeps trying on later passes.
        /// </summary>
        bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
                return false;

            if (canMove == false)
                return false;

            // The list is copied, so the random pick below works on a snapshot of the colour tiles
            // taken at this moment.
            var tiles = new List<Tile>(Board.instance.GetTilesAllColors(true));

            // With fewer than 8 candidates the clam waits. For example, 7 coloured tiles means no
            // hop, and canMove stays true for the next pass.
            if (tiles.Count < 8)
                return false;

            // Cleared before the hop starts, so one arming gives exactly one hop.
            canMove = false;
            Tile selectedTile = tiles[RandomManager.GetRandom(0, tiles.Count)];

            // Kept as a deferred action so the target is destroyed and the clam moved only when
            // the projectile lands.
            System.Action act = () =>
                {
                    selectedTile.GetMainObject().DestroySelfDisableEffect(true, true);
                    SetTile(selectedTile);
                };

            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTile, counter, act));
            }
            else
            {
                act();
            }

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
            // objectLives is read before base.OnHit runs. A hit arriving at 3 lives opens the
            // clam, and a hit arriving at 2 lives shakes it.
            if (uiObject != null && objectLives == 3)
            {
                uiObject.ChangeOpenSprite();
            }

            if (uiObject != null && objectLives == 2)
            {
                uiObject.Shake();
            }


            // A hit at 2 lives arms the hop. A hit at any other life count disarms it.
            canMove = objectLives == 2;

            base.OnHit(hitter, counter);
        }

        private ClamUI uiObject;
        private bool canMove;

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Clam).GetComponent<ClamUI>();

            return uiObject;
        }
    }
}
