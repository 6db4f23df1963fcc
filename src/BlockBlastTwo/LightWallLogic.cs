/*
 * Runs a wall that spans several tiles and is cleared tile by tile. Each hit lights the wall tiles
 * nearest the hitter, records them, and tells the view to fling their lights away. Lives start at
 * a large value and are set to 1 only once every occupied tile has been recorded. On destroy the
 * view plays its explosion unless events are disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class LightWallLogic : PlayObjectBaseLogic
    {
        public LightWallUI uiObject;

        /// <summary>
        /// Tiles already lit; it holds no duplicates, so its count can be compared with
        /// CurrentTiles.
        /// </summary>
        private List<Tile> hittedTiles = new List<Tile>();

        public override void OnCreate()
        {
            base.OnCreate();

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
            GameObject prefab = PrefabsReferance.instance.LightWall;
            uiObject = Object.Instantiate(prefab).GetComponent<LightWallUI>();

            return uiObject;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            Vector2 hitterPos = new Vector2(hitter.hitData.tile.GetX(), hitter.hitData.tile.GetY());
            List<Tile> nearstTiles = new List<Tile>();
            // Starts above any distance on a board smaller than this, so the first tile always
            // becomes the nearest.
            float distance = 9999;

            for (int i = 0; i < CurrentTiles.Count; i++)
            {
                Tile tile = CurrentTiles[i];
                // Ties are all kept: a hitter at (2,0) between wall tiles (1,0) and (3,0) lights
                // both, each at distance 1.
                float dist = Vector2.Distance(hitterPos, new Vector2(tile.GetX(), tile.GetY()));
                if (dist < distance)
                {
                    nearstTiles = new List<Tile> { tile };
                    distance = dist;
                }
                else if (dist == distance)
                {
                    nearstTiles.Add(tile);
                }
            }

            // Walks backwards so RemoveAt never shifts an unchecked entry past the index. Dropping
            // tiles that are already lit means a second hit on the same spot lights nothing new.
            for (int i = nearstTiles.Count - 1; i >= 0; i--)
            {
                if (hittedTiles.Contains(nearstTiles[i]))
                {
                    nearstTiles.RemoveAt(i);
                }
            }

            for (int i = 0; i < nearstTiles.Count; i++)
            {
                hittedTiles.Add(nearstTiles[i]);
            }
            
            if (hittedTiles.Count == CurrentTiles.Count)
            {
                objectLives = 1;
            }

            for (int i = 0; i < nearstTiles.Count; i++)
            {
                if (uiObject != null)
                    uiObject.TakeHit(nearstTiles[i]);
            }

            base.OnHit(hitter, counter);
        }

        protected override void OnDestroy(bool disableEvents)
        {
            if (!disableEvents && uiObject != null) uiObject.ShowExplosion();

            base.OnDestroy(disableEvents);
        }
    }
}
