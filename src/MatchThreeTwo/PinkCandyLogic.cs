/*
 * Models a two-life candy damaged by neighbors; each hit sets gotHit and shakes the UI. It
 * registers with GameHandler.OnFallDownFinish. After a fall, if it was hit and is at one life, it
 * picks a random tile from GetTilesAllColors. It then destroys that tile's main object and moves
 * onto that tile, animated by a projectile when a UI exists and at once otherwise. Returning true
 * tells the caller it acted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class PinkCandyLogic : PlayObjectBaseLogic
    {
        private PinkCandyUI uiObject;
        bool gotHit;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            objectLives = 2;
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {

            // Nothing happens when creation and moves are ignored, when there was no hit since the
            // last jump, or when lives aren't exactly 1.
            if (ignoreCreationAndMove || !gotHit || objectLives != 1)
                return false;
            List<Tile> myValidsTiles = new List<Tile>(Board.instance.GetTilesAllColors(true));
            // With fewer than 8 candidate tiles it gives up but keeps gotHit set, so a later fall
            // can try again.
            if (myValidsTiles.Count < 8)
                return false;
            Tile selectedTile = myValidsTiles[RandomManager.GetRandom(0, myValidsTiles.Count)];
            Action projectileArrive = (() =>
            {
                selectedTile.GetMainObject().DestroySelfDisableEffect(true, true);
                SetTile(selectedTile);
            });
            if (uiObject != null)
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTile, counter, projectileArrive));
            else
                projectileArrive();
            // gotHit is cleared at once, even though the move may wait for the projectile, so the
            // next fall won't fire a second jump.
            gotHit = false;
            return true;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            gotHit = true;
            if (uiObject != null)
                uiObject.Shake();
            base.OnHit(hitter, counter, ignoreCreation);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = UnityEngine.Object.Instantiate(PrefabsReferance.instance.PinkCandy).GetComponent<PinkCandyUI>();
            return uiObject;
        }
    }
}
