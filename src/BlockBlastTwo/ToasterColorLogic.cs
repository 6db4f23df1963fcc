/*
 * A colored toaster with five lives that reacts only to hits from pieces of its own sub type,
 * popping a toast when it does. CreateToast defers the objective update to ToasterColorUI, or runs
 * it directly when there is no UI.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ToasterColorLogic : PlayObjectBaseLogic
    {
        ToasterColorUI uiObject;
        public ToasterColorLogic() : base()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 5;
        }

        void CreateToast()
        {
            Func<Vector3> reduceObjectiveAction = null;
            if (LevelObjectives.instance.IsObjective(this))
            {
                // The lambda defers the objective update; the position it returns is the toast's
                // flight target.
                reduceObjectiveAction = () => { return LevelObjectives.instance.OnPlayobjectDestroyed(this, false); };
            }
            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.CreateToast(reduceObjectiveAction));
            }
            else if (reduceObjectiveAction != null)
            {
                reduceObjectiveAction();
            }
        }
        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // GetCanBeHitType always returns SAME_COLOR, so this is a color check. A hitter of
            // another sub type returns before both the toast and the base hit, so no life is
            // taken.
            if (GetCanBeHitType() == CanBeHitTypes.SAME_COLOR && hitter.hitData.playObject.SubType != SubType)
            {
                return;
            }
            CreateToast();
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

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.SAME_COLOR;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ToasterColor).GetComponent<ToasterColorUI>();
            return uiObject;
        }
    }
}
