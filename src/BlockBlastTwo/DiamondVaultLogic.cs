/*
 * A vault that opens and closes on every finished move and can be hit only while open. canExplode
 * starts false, so the vault begins closed. Each move finish flips it and asks the UI to play the
 * matching animation.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class DiamondVaultLogic : PlayObjectBaseLogic
	{
        DiamondVaultUI uiObject;

        bool canExplode;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }

        private void OnMoveFinish()
        {
            canExplode = !canExplode;
            if (uiObject != null)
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
            // A closed vault reports NON, so hits pass it over. When open, it also accepts hits
            // from neighbours.
            return canExplode ? CanBeHitTypes.NORMAL : CanBeHitTypes.NON;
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
            GameObject uiPrefab = MonoBehaviour.Instantiate(PrefabsReferance.instance.DiamondVault);
            uiObject = uiPrefab.GetComponent<DiamondVaultUI>();
            return uiObject;
        }
    }
}
