/*
 * Runs the clam: a 3-life piece that opens on its first hit and shakes on its second. After that
 * second hit it is armed to jump once to a random tile in the next fall-down pass with at least 8
 * candidates. The jump destroys the target's main object and moves the clam onto that tile, either
 * after the view's projectile animation or at once. The handler returns true when it acts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ClamLogic : PlayObjectBaseLogic
    {
        ClamUI uiObject;
        bool canMove;

        public ClamLogic()
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            objectLives = 3;
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // canMove stays set until a pass with enough tiles actually moves the clam.
            if (ignoreCreationAndMove|| !canMove)
                return false;
            List<Tile> tiles = new List<Tile>(Board.instance.GetTilesAllColors());
            if (tiles.Count < 8)
                return false;
            canMove = false;
            Tile selectedTile = tiles[RandomManager.GetRandom(0, tiles.Count)];
            System.Action action = () =>
            {
                selectedTile.GetMainObject().DestroySelfDisableEffect(true, true);
                SetTile(selectedTile);
            };

            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTile, counter, action));
            }
            else
            {
                action();
            }
            return true;
        }


        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            if (uiObject != null && objectLives == 3)
                uiObject.ChangeOpenSprite();
            if (uiObject != null && objectLives == 2)
                uiObject.Shake();
            // Lives are read before base.OnHit, so the second hit (lives 2) arms the move, and any
            // other hit clears it.
            canMove = objectLives == 2;
            base.OnHit(hitter, counter, ignoreCreation);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Clam).GetComponent<ClamUI>();
            return uiObject;
        }
    }
}
