/*
 * Logic for a jar spanning several tiles that breaks only after every covered tile has been hit
 * once. It starts with a huge life count and records each distinct tile hit. Once all covered
 * tiles are recorded, it sets lives to 1 before passing the hit to the base.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class JarLineBoxesLogic : PlayObjectBaseLogic
	{
		public JarLineBoxesUI uiObject;

		List<Tile> hittedTiles = new List<Tile>();

		public override void OnCreate ()
		{
			base.OnCreate ();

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
			GameObject obj = GameObject.Instantiate (PrefabsReferance.instance.JarLineBoxes);

			uiObject = obj.GetComponent<JarLineBoxesUI> ();
			
			return uiObject;
		}

		public override void OnHit (HitTreeData hitter, CounterByReferance counter)
		{
			Vector2 hitPos = new Vector2 (hitter.hitData.tile.GetX(), hitter.hitData.tile.GetY ());

			// Map the hitter's tile to the closest covered tile by straight-line distance; on a
			// tie the earlier tile is kept.
			Tile nearestTile = CurrentTiles [0];

			for (int n = 0; n < CurrentTiles.Count; n++) {

				Tile temp = CurrentTiles [n];

				if (Vector2.Distance (hitPos, new Vector2 (temp.GetX (), temp.GetY ())) < 
					Vector2.Distance (hitPos, new Vector2 (nearestTile.GetX (), nearestTile.GetY ())))
					nearestTile = temp;
			}

			// A repeat hit on an already-hit tile returns before the UI and the base handling.
			if (hittedTiles.Contains(nearestTile))
				return;

			hittedTiles.Add(nearestTile);

			if (hittedTiles.Count == CurrentTiles.Count) {
				objectLives = 1;
			}

			if (uiObject != null) {
				uiObject.TakeHit (nearestTile);
			}

			base.OnHit (hitter, counter);
		}

		protected override void OnDestroy(bool disableEvents)
		{
			// The explosion shows only when events are enabled and a UI exists.
			if (!disableEvents && uiObject != null) {
				uiObject.ShowExplosion ();
			}

			base.OnDestroy (disableEvents);
		}
	}
}
