/*
 * A vault with two lives that stays in place until its first hit, which swaps the view to money.
 * With one life left, it is allowed to fall.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class MoneyVaultLogic : PlayObjectBaseLogic
    {
        MoneyVaultUI uiObject;

        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 2;
        }
        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // Checked before the base hit, so it sees the lives from before this hit.
            if (objectLives == 2 && uiObject != null) uiObject.ChangeGraphic();

            base.OnHit(hitter, counter);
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
            return objectLives == 1;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject prefab = PrefabsReferance.instance.MoneyVault;
            uiObject = Object.Instantiate(prefab).GetComponent<MoneyVaultUI>();

            return uiObject;
        }

    }
}
