/*
 * Three-life crate holding a random boost: a bomb, a vertical missile or a horizontal missile.
 * When the crate is destroyed with events enabled, that boost is created on its tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BoostCrateLogic : PlayObjectBaseLogic
	{
		BoostCrateUI uiObject;
		PlayObjectType boostType;
		public override void OnCreate() {
			base.OnCreate ();
			objectLives = 3;
			List<PlayObjectType> boostTypes = new List<PlayObjectType> (){
				PlayObjectType.BOMB,
				PlayObjectType.MISSLE_VERTICAL,
				PlayObjectType.MISSLE_HORIZONTAL
			};
			// The type is pushed to the UI here and again in CreatePlayObjectUI, so the icon is
			// right in either call order.
			boostType = boostTypes [RandomManager.GetRandom(0,boostTypes.Count)];
			if (uiObject != null)
				uiObject.SetBoostType (boostType);
		}

		public override bool GetCanBeTouched() {
			return false;
		}

		public override bool GetCanBeHitByNeighbor() {
			return true;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI() {
			uiObject = GameObject.Instantiate (PrefabsReferance.instance.BoostCrate).GetComponent<BoostCrateUI> ();
			uiObject.SetBoostType (boostType);
			return uiObject;
		}
		protected override void OnDestroy (bool disableEvents)
		{
			if (!disableEvents) {
				var boostPlayObject = Board.instance.CommonCreateNewPlayObject (CurrentTile, boostType);
				// The creation effect gets a new counter that no caller shares.
				boostPlayObject.OnShowCreationEffect (new CounterByReferance ());
				boostPlayObject.LastLogicCountHit [CurrentTile] = GameHandler.LogicCount;
			}
			base.OnDestroy (disableEvents);
		}

	}
}
