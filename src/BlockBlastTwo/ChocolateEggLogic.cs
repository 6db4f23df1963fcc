/*
 * A chocolate egg with 2 lives that can't be touched and is hit by neighbors. Its view switches
 * graphic on the first hit.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChocolateEggLogic : PlayObjectBaseLogic
    {
        ChocolateEggUI uiObject;
        public ChocolateEggLogic() : base()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 2;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // The check runs before base.OnHit, so it fires while lives are still 2, on the first
            // hit. A missing view skips the change.
            if(objectLives == 2 && uiObject != null)
            {
                uiObject.ChangeGraphic();
            }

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

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject clone = 
                 Object.Instantiate(PrefabsReferance.instance.ChocolateEgg);
            uiObject = clone.GetComponent<ChocolateEggUI>(); 
            return uiObject;
        }
    }
}
