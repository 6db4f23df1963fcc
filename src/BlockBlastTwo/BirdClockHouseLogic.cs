/*
 * Obstacle that cannot be touched and does not fall. It flips between open and closed after each
 * finished move and passes that state to its UI animator.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class BirdClockHouseLogic :PlayObjectBaseLogic
	{
		BirdClockHouseUI uiObject;
		bool canExplode = true;
		public override void OnCreate ()
		{
			base.OnCreate ();
			GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
		}
		void OnMoveFinish(){
			// canExplode starts true, so the first finished move closes the house and the next one
			// reopens it. While closed, only neighbour hits count.
			canExplode = !canExplode;
			if(uiObject != null)
				uiObject.ToggleState (canExplode);
		}
		public override bool GetCanBeTouched ()
		{
			return false;
		}
		public override CanBeHitTypes GetCanBeHitType ()
		{
			return canExplode ? CanBeHitTypes.CanBeHit : CanBeHitTypes.OnlyByNeighbor;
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
			uiObject = GameObject.Instantiate (PrefabsReferance.instance.BirdClockHouse).GetComponent<BirdClockHouseUI> ();
			return uiObject;
		}
	}	
}
