/*
 * Jelly that spreads. Once hit, at the next fall-down finish it picks a random neighbour whose
 * objects are all normal cubes. It destroys that tile's main object and creates a new jelly there,
 * which slides in from this tile. It registers the handler on create and removes it on destroy;
 * the handler returns true only when it spread.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class JellyLogic : PlayObjectBaseLogic
	{
		public JellyUI uiObject;
		private bool gotHit = false;

		public override void OnCreate ()
		{
			base.OnCreate ();
		
			GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
		}

		private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
		{
			// Skip when creation and movement are ignored, when no lives are left, or when not hit
			// since the last spread.
			if ( ignoreCreationAndMove || objectLives == 0 || gotHit == false)
				return false;
			
			List<Tile> tiles = new List<Tile> ();

			tiles.AddRange (CurrentTile.Neighbors);

			// Go backwards so RemoveAt leaves unchecked tiles in place; empty tiles stay as
			// candidates.
			for(int n = tiles.Count - 1; n >= 0; n--)
			{
				Tile t = tiles[n];
				for(int i = t.ObjectsInTile.Count - 1; i >= 0; i--)
				{
					if (t.ObjectsInTile [i].MainType != PlayObjectType.NORMAL_CUBE) {
						
						tiles.RemoveAt (n);
						break;
					}
				}
			}

			if (tiles.Count == 0)
				return false;
			
			// The flag clears only once a target exists, so a hit jelly with no valid neighbour
			// tries again at the next fall-down finish.
			gotHit = false;

			Tile tile = tiles [RandomManager.GetRandom (0, tiles.Count)];
			
			if(tile.GetMainObject() != null)
			{
				tile.GetMainObject ().DestroySelfDisableEffect (true, true);
			}

			JellyLogic logic = Board.instance.CommonCreateNewPlayObject (tile, PlayObjectType.JELLY, PlayObjectColor.NON, false, true) as JellyLogic;

			if (logic.uiObject != null) {
				logic.uiObject.StartCoroutine (logic.uiObject.CreateFrom (CurrentTile, counter));
			}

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

		public override CanBeHitTypes GetCanBeHitType()
		{
			return CanBeHitTypes.BOOST;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			GameObject obj = GameObject.Instantiate (PrefabsReferance.instance.Jelly);

			uiObject = obj.GetComponent<JellyUI> ();
			
			return uiObject;
		}

		public override void PreOnHit (HitTreeData hitter, CounterByReferance counter)
		{
			gotHit = true;

			if (uiObject != null) {
				uiObject.Shake(true);
			}
		}

		public override void OnHit (HitTreeData hitter, CounterByReferance counter)
		{
			if (uiObject != null) {
				uiObject.Shake(true);
			}

			base.OnHit (hitter, counter);
		}

		protected override void OnDestroy(bool disableEvents)
		{
			GameHandler.instance.OnFallDownFinish.Remove (this);

			base.OnDestroy (disableEvents);
		}
	}
}
