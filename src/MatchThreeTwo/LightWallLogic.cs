/*
 * Handles the logic for a multi-tile light wall that cannot be touched, cannot fall, and can be
 * hit by neighbours. It starts with a very large life count. Each hit marks every wall tile tied
 * for nearest to the hit tile and not already marked, and the UI's TakeHit runs for each of them.
 * Lives drop to 1 once every tile is marked. Destruction with events enabled plays the UI
 * explosion.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class LightWallLogic : PlayObjectBaseLogic
    {
        public LightWallUI uiObject;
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
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.LightWall).GetComponent<LightWallUI>();
            return uiObject;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            Vector2 hitPos = new Vector2(hitter.hitData.tile.GetX(), hitter.hitData.tile.GetY());
            List<Tile> shortDistTiles = new List<Tile>();
            // The starting value is larger than any tile distance, so the first tile always
            // becomes the nearest.
            float lastShortestDistance = 9999;
            for (int i = 0; i < CurrentTiles.Count; i++)
            {
                Tile tile = CurrentTiles[i];
                float dist = Vector2.Distance(hitPos, new Vector2(tile.GetX(), tile.GetY()));
                if (dist < lastShortestDistance)
                {
                    shortDistTiles = new List<Tile>() { tile };
                    lastShortestDistance = dist;
                }
                else if (dist == lastShortestDistance)
                {
                    shortDistTiles.Add(tile);
                }
            }

            // Tiles that were already marked are dropped, so a tile is never counted or animated
            // twice. A hit that finds only marked tiles still reaches base.OnHit.
            for (int i = shortDistTiles.Count - 1; i >= 0; i--)
            {
                if (hittedTiles.Contains(shortDistTiles[i]))
                {
                    shortDistTiles.RemoveAt(i);
                }
            }

            for (int i = 0; i < shortDistTiles.Count; i++)
            {
                hittedTiles.Add(shortDistTiles[i]);
            }


            if (hittedTiles.Count == CurrentTiles.Count)
            {
                objectLives = 1;
            }
            for (int i = 0; i < shortDistTiles.Count; i++)
            {
                if (uiObject != null)
                {
                    uiObject.TakeHit(shortDistTiles[i]);
                }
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
