using UnityEngine;
using MatchThreeTwo;

namespace MatchThreeTwo
{
	/// <summary>
	/// Money vault logic class
	/// </summary>
	public class MoneyVaultLogic : PlayObjectBaseLogic {
		// refernce to the obj ui
		private MoneyVaultUI uiObject;

		/// <summary>
		/// Raises the create event.
		/// </summary>
		public override void OnCreate () {
			base.OnCreate ();
			objectLives = 2;
		}
		/// <summary>
		/// Raises the hit event.
		/// </summary>
		/// <param name="hitter">Hitter.</param>
		/// <param name="counter">Counter.</param>
		/// <param name="ignoreCreation">If ignore creation, so it will not update score end give boosters.</param>
		public override void OnHit (HitTreeData hitter, CounterByReferance counter, bool ignoreCreation) {
			if (objectLives == 2 && uiObject != null) {
				uiObject.ChangeGraphic ();
			}
			base.OnHit (hitter, counter, ignoreCreation);
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="MatchThreeTwo.MoneyVaultLogic"/> can be touched.
		/// </summary>
		/// <returns><c>true</c> if can be touched; otherwise, <c>false</c>.</returns>
		public override bool GetCanBeTouched () {
			return false;
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="MatchThreeTwo.MoneyVaultLogic"/> can be hit by neighbor.
		/// </summary>
		/// <returns><c>true</c> if can be hit by neighbor; otherwise, <c>false</c>.</returns>
		public override bool GetCanBeHitByNeighbor () {
			return true;
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="MatchThreeTwo.MoneyVaultLogic"/> is fall down.
		/// </summary>
		/// <returns><c>true</c> if is fall down; otherwise, <c>false</c>.</returns>
		public override bool GetIsFallDown () {
			return objectLives == 1;
		}
		/// <summary>
		/// Creates the play object user interface.
		/// </summary>
		/// <returns>The play object user interface.</returns>
		public override PlayObjectBaseUI CreatePlayObjectUI () {
			uiObject = ((GameObject)MonoBehaviour.Instantiate (PrefabsReferance.instance.MoneyVault)).GetComponent<MoneyVaultUI>();
			return uiObject;
		}
	}
}
