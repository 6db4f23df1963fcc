/*
 * Defines the chocolate egg: a 2-life piece that neighbours can hit. On its first hit it tells its
 * view to swap to the cracked graphic.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChocolateEggLogic : PlayObjectBaseLogic
    {
        ChocolateEggUI uiObject;

        public ChocolateEggLogic()
        {
        }
        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 2;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            // Checked before base.OnHit runs, so it reacts to the first hit, while lives still
            // read 2.
            if (objectLives == 2 && uiObject != null)
            {
                uiObject.ChangeGraphic();
            }
            base.OnHit(hitter, counter, ignoreCreation);
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ChocolateEgg).GetComponent<ChocolateEggUI>();
            return uiObject;
        }
    }
}
