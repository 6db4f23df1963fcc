/*
 * Five-life crate that does not fall and cannot be touched. When it is destroyed with events
 * enabled, it also destroys every bomb crate connected to it through neighbouring tiles, with an
 * explosion for each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BombCrateLogic : PlayObjectBaseLogic
	{
		public BombCrateUI uiObject;
		public override void OnCreate() {
			base.OnCreate ();

			objectLives = 5;
		}

		public override bool GetCanBeTouched() {
			return false;
		}

		public override bool GetCanBeHitByNeighbor() {
			return true;
		}

		public override bool GetIsFallDown() {
			return false;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI() {
			uiObject = GameObject.Instantiate (PrefabsReferance.instance.BombCrate).GetComponent<BombCrateUI> ();
			return uiObject;
		}

		protected override void OnDestroy (bool disableEvents)
		{
			if (!disableEvents) { //to create sparks while bomb destroying one by one, tnt vs tnt combination
				var tiles = new List<Tile> ();
				tiles.Add (CurrentTile);
				tiles.AddRange (CurrentTile.Neighbors);
				if(uiObject != null)
					uiObject.ShowExplosion ();
				// The loop starts at 1 to skip the crate's own tile. The list grows while the loop
				// runs, so this is a breadth-first flood over touching crates, and Contains stops
				// tiles from being visited twice.
				for (int i = 1; i < tiles.Count; i++) {
					var tile = tiles [i];
					for (int j = tile.ObjectsInTile.Count - 1; j >= 0; j--) {
						// A matching MainType is relied on to mean the object is a BombCrateLogic
						// for the cast below.
						if (tile.ObjectsInTile [j].MainType == MainType) {
							if (!GameHandler.instance.OnlyLogic)
								(tile.ObjectsInTile [j] as BombCrateLogic).uiObject.ShowExplosion ();
							// Chained crates are destroyed with events disabled, so their own
							// OnDestroy does not start a second flood.
							tile.ObjectsInTile [j].DestroySelfDisableEffect (true, true);
							for (int n = 0; n < tile.Neighbors.Count; n++) {
								var neighbor = tiles[i].Neighbors [n];
								if (!tiles.Contains (neighbor))
									tiles.Add (neighbor);
							}

						}
					}
				}	
			}
			base.OnDestroy (disableEvents);
		}

	}
}
