/*
 * A three-life kiwi that spreads a copy after being hit. At the next fall-down finish it picks a
 * random neighbour holding only normal cubes and destroys that tile's main object. It then creates
 * a kiwi there that carries the current lives and refreshes its graphic. It registers the handler
 * on create and removes it on a hit that finds one life left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class KiwiLogic : PlayObjectBaseLogic
	{
		public KiwiUI uiObject;
		private bool gotHit = false;

		public override void OnCreate ()
		{
			base.OnCreate ();

			objectLives = 3;
		
			GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
		}

		private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
		{
			if ( ignoreCreationAndMove || objectLives == 0 || gotHit == false)
				return false;

			List<Tile> tiles = new List<Tile> ();

			tiles.AddRange (CurrentTile.Neighbors);

			for(int n = tiles.Count - 1; n >= 0; n--)
			{
				Tile t = tiles[n];
				// Unlike jelly, empty tiles are dropped, so each candidate holds at least one
				// object and all of them are normal cubes.
				if (t.ObjectsInTile.Count == 0) {
					tiles.RemoveAt (n);
				} else {
					for (int i = t.ObjectsInTile.Count - 1; i >= 0; i--) {
						if (t.ObjectsInTile [i].MainType != PlayObjectType.NORMAL_CUBE) {

							tiles.RemoveAt (n);
							break;
						}
					}
				}
			}

			if (tiles.Count == 0)
				return false;
			
			gotHit = false;

			Tile tile = tiles [RandomManager.GetRandom (0, tiles.Count)];

			tile.GetMainObject ().DestroySelfDisableEffect (true, true);

			KiwiLogic logic = Board.instance.CommonCreateNewPlayObject (tile, PlayObjectType.KIWI, PlayObjectColor.NON, false, true) as KiwiLogic;

			// The copy inherits the remaining lives: a kiwi at 2 lives creates one with 2.
			logic.objectLives = this.objectLives;

			if(logic.uiObject != null)
				logic.uiObject.UpdateGraphic ();

			if (uiObject != null) {
				uiObject.Shake(false);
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

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			GameObject obj = GameObject.Instantiate (PrefabsReferance.instance.Kiwi);

			uiObject = obj.GetComponent<KiwiUI> ();
			
			return uiObject;
		}

		public override void OnHit (HitTreeData hitter, CounterByReferance counter)
		{
			gotHit = true;

			if (uiObject != null) {
				uiObject.Shake(true);
			}

			// Unregistering before base.OnHit stops any further spreading once this hit finds a
			// single life.
			if (objectLives == 1)
				GameHandler.instance.OnFallDownFinish.Remove (this);

			base.OnHit (hitter, counter);
		}
	}
}
