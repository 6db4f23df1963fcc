/*
 * Fourteen-life boss that cannot be touched or fall and can be hit by neighbours. Each hit first
 * passes the hitting object to its bowling UI, then runs the base hit logic.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class BossBowlingLogic :PlayObjectBaseLogic
	{
		BossBowlingUI uiObject;
		public override void OnCreate ()
		{
			base.OnCreate ();
			objectLives = 14;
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
			return uiObject = GameObject.Instantiate (PrefabsReferance.instance.Bowling).GetComponent<BossBowlingUI> ();
		}
		public override void OnHit (HitTreeData hitter, CounterByReferance counter)
		{
			if (uiObject != null)
				uiObject.OnPlayobjectDestroyed (hitter.hitData.playObject);
			base.OnHit (hitter, counter);
		}
	}
}
