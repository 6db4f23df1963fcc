/*
 * Fourteen-life boss that cannot be touched or fall and can be hit by neighbours. Each hit passes
 * the hitting object to its UI before the base hit logic runs.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class BossBottlesColorLogic :PlayObjectBaseLogic
	{
		BossBottlesColorUI uiObject;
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
			return uiObject = GameObject.Instantiate (PrefabsReferance.instance.BossBottlesColor).GetComponent<BossBottlesColorUI> ();
		}
		public override void OnHit (HitTreeData hitter, CounterByReferance counter)
		{
			// hitData.playObject may be null; the UI ignores null and any object that is not a
			// normal cube.
			if (uiObject != null)
				uiObject.OnPlayobjectDestroyed (hitter.hitData.playObject);
			base.OnHit (hitter, counter);
		}
	}
}
