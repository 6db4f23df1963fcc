/*
 * A toaster piece with five lives that pops a toast on every hit, whatever the hitter's color. The
 * toast counts toward the level objective when the toaster is one. CreateToast hands the objective
 * update to ToasterAllColorsUI, or runs it at once when there is no UI.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ToasterAllColorsLogic : PlayObjectBaseLogic
    {
        ToasterAllColorsUI uiObject;
        public ToasterAllColorsLogic() : base()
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
                // The lambda defers the objective update; the position it returns is where the
                // toast flies.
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
            // The toast is created before the base hit handling runs.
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

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ToasterAllColors).GetComponent<ToasterAllColorsUI>();
            return uiObject;
        }
    }
}
