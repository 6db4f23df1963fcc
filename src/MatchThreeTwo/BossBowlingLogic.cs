/*
 * Defines a fixed bowling boss with 14 lives that ignores touches, can be hit by neighbours and
 * does not fall. Each OnHit first passes the hitting object to the UI, which may fly its sprite
 * in, and then runs the base hit handling.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BossBowlingLogic : PlayObjectBaseLogic
    {
        BossBowlingUI uiObject;

        public BossBowlingLogic()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 14;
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
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            var uObject = GameObject.Instantiate(PrefabsReferance.instance.Bowling).GetComponent<BossBowlingUI>();
            uiObject = uObject;
            return uObject;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            if (uiObject != null)
            {
                // The UI call runs before base.OnHit; a null object or any non-normal cube is
                // ignored by the UI.
                uiObject.OnPlayobjectDestroyed(hitter.hitData.playObject);
            }
            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
