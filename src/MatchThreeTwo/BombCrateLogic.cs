/*
 * A fixed, untouchable crate with five lives. When it is destroyed with events enabled, it sets
 * off a chain: each bomb crate in a checked tile is destroyed, and that tile's neighbors join the
 * list to check, so connected crates explode together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
	public class BombCrateLogic : PlayObjectBaseLogic
	{
        public BombCrateUI uiObject;
		public override void OnCreate()
		{
			base.OnCreate();
			objectLives = 5;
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
            uiObject = UnityEngine.GameObject.Instantiate(PrefabsReferance.instance.BombCrate).GetComponent<BombCrateUI>();
			return uiObject;
		}

		protected override void OnDestroy(bool disableEvents)
		{
            if (!disableEvents)
            {
                List<Tile> damageNeighborTiles = new List<Tile>();
                damageNeighborTiles.Add(CurrentTile);
                // Index 0 holds the crate's own tile, so Contains keeps it from being queued
                // again; the scan starts at 1.
                damageNeighborTiles.AddRange(CurrentTile.Neighbors);
                if (uiObject != null)
                {
                    uiObject.ShowExplosion();
                }
                for (int i = 1; i < damageNeighborTiles.Count; i++)
                {
                    Tile tile = damageNeighborTiles[i];
                    // Runs from the end, so if destroying an object removes its entry, the indexes
                    // not yet visited stay valid.
                    for (int j = tile.ObjectsInTile.Count - 1; j >= 0; j--)
                    {
                        if (tile.ObjectsInTile[j].MainType == MainType)
                        {
                            if (!GameHandler.instance.OnlyLogic)
                            {
                                (tile.ObjectsInTile[j] as BombCrateLogic).uiObject.ShowExplosion();
                            }
                            tile.ObjectsInTile[j].DestroySelfDisableEffect(true, true);
                            for (int k = 0; k < tile.Neighbors.Count; k++)
                            {
                                Tile neighborOfNeighbor = damageNeighborTiles[i].Neighbors[k];
                                // Contains keeps each tile from being queued twice, so the list
                                // stops growing once no new crate tiles turn up.
                                if (!damageNeighborTiles.Contains(neighborOfNeighbor))
                                {
                                    damageNeighborTiles.Add(neighborOfNeighbor);
                                }
                            }
                        }
                    }
                }
            }
            base.OnDestroy(disableEvents);
		}
	}
}
