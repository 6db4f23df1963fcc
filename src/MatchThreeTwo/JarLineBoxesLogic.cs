/*
 * Handles the logic for a jar line that spans several tiles and cannot be touched, cannot fall,
 * and can be hit by neighbours. It starts with a very large life count, and each hit is pinned to
 * the nearest of its tiles, which is recorded only once. When every tile has been recorded, lives
 * drop to 1. The UI's TakeHit throws out the hit tile's jar, and destruction with events enabled
 * plays one explosion per tile.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class JarLineBoxesLogic : PlayObjectBaseLogic
    {
        public JarLineBoxesUI uiObject;
        /// <summary>
        /// Tiles already hit. Its count is compared against CurrentTiles to tell when the whole
        /// line is done.
        /// </summary>
        private List<Tile> hittedTiles = new List<Tile>();

        public override void OnCreate()
        {
            base.OnCreate();
            // The huge count keeps the object alive while some of its tiles are still unhit.
            objectLives = 1000000;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }


        public override bool GetIsFallDown()
        {
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.JarLineBoxes).GetComponent<JarLineBoxesUI>();
            return uiObject;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            Vector2 hitPos = new Vector2(hitter.hitData.tile.GetX(), hitter.hitData.tile.GetY());
            Tile smallestDistanceTile = CurrentTiles[0];
            for (int i =0; i < CurrentTiles.Count; i++)
            {
                Tile tile = CurrentTiles[i];
                // The comparison is strict, so on a tie the earlier tile in CurrentTiles wins and
                // only that one is marked.
                if (Vector2.Distance(hitPos, new Vector2(tile.GetX(), tile.GetY())) < Vector2.Distance(hitPos, new Vector2(smallestDistanceTile.GetX(), smallestDistanceTile.GetY())))
                {
                    smallestDistanceTile = tile;
                }
            }
            // A repeat hit on a tile that was already marked returns before base.OnHit, so it has
            // no effect at all.
            if (hittedTiles.Contains(smallestDistanceTile))
            {
                return;
            }
            hittedTiles.Add(smallestDistanceTile);
            if (hittedTiles.Count == CurrentTiles.Count)
            {
                objectLives = 1;
            }
            if (uiObject != null)
            {
                uiObject.TakeHit(smallestDistanceTile);
            }
            base.OnHit(hitter, counter, ignoreCreation);
        }

        protected override void OnDestroy(bool disableEvents)
        {
            if (!disableEvents)
            {
                if (uiObject != null)
                {
                    uiObject.ShowExplosion();
                }
            }
            base.OnDestroy(disableEvents);
        }
    }

}
