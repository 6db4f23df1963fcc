/*
 * A fixed, untouchable object that switches between hittable by anything and not hittable at every
 * move finish. It starts hittable and plays the matching open or close animation through its UI.
 */
using UnityEngine;

namespace MatchThreeTwo
{
	public class BirdClockHouseLogic : PlayObjectBaseLogic
	{
		public override void OnCreate()
		{
			base.OnCreate();
			GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
		}
		bool canExplode = true;
		private void OnMoveFinish()
		{
			// Flips on every move, so it is closed after the first move and open again after the
			// second.
			canExplode = !canExplode;
			if(uiObject != null)
            {
				uiObject.ToggleState(canExplode);
            }
		}

		public override bool GetCanBeTouched()
		{
			return false;
		}

		public override CanBeHitTypes GetCanBeHitType()
		{
			return canExplode ? CanBeHitTypes.ALL : CanBeHitTypes.NON;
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
            uiObject = UnityEngine.GameObject.Instantiate(PrefabsReferance.instance.BirdClockHouse).GetComponent<BirdClockHouseUI>();
			return uiObject;
		}
		BirdClockHouseUI uiObject;
	}
}
