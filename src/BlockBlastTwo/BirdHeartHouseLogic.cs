/*
 * House that sends a bird toward the level objective every time it is hit. Its lives are set too
 * high to run out in play. Instead, a fall-down-finish callback registered at creation removes it,
 * without effects, once its own objective is complete.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BirdHeartHouseLogic :PlayObjectBaseLogic
	{
		BirdHeartHouseUI uiObject;
		public override void OnCreate ()
		{
			base.OnCreate ();
			objectLives = 10000000;
			GameHandler.instance.OnFallDownFinish.Add (this, OnFallDownFinish);
		}
		bool OnFallDownFinish(CounterByReferance counter,bool ignoreCreationAndMove,List<Tile> repeatHitTiles){
			if (!ignoreCreationAndMove && LevelObjectives.instance.IsSpecificObjectiveCompleted (new MainAndSub (MainType, SubType))) {
				GameHandler.instance.OnFallDownFinish.Remove (this);
				DestroySelfDisableEffect (true, false);
				// Returns true only on the pass where the house removes itself. The callback has
				// already been unregistered by then, so it does not run again.
				return true;	
			}
			return false;
		}
		void CreateBird(){
			var position = LevelObjectives.instance.OnPlayobjectDestroyed (this,false);
			if (uiObject != null)
				uiObject.StartCoroutine(uiObject.CreateBird (position));
		}
		public override void OnHit (HitTreeData hitter, CounterByReferance counter)
		{
			// The bird is launched before base hit handling and flies to the position the
			// objectives return for this object.
			CreateBird ();
			base.OnHit (hitter, counter);
		}
		public override bool GetCanBeTouched ()
		{
			return false;
		}
		public override bool GetCanBeHitByNeighbor ()
		{
			return true;
		}
		public override bool GetIsFallDown ()
		{
			return false;
		}
		public override PlayObjectBaseUI CreatePlayObjectUI ()
		{
			uiObject = GameObject.Instantiate (PrefabsReferance.instance.BirdHeartHouse).GetComponent<BirdHeartHouseUI> ();
			return uiObject;
		}
	}
}
