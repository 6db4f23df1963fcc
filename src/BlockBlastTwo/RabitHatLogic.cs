/*
 * Defines a rabbit hat obstacle that cannot be touched, accepts hits from neighbours, gets lives
 * high enough that hits practically never use them up, and produces a carrot on each hit.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class RabitHatLogic : PlayObjectBaseLogic
    {
        RabitHatUI uiObject = null;
        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 1000000;
        }

        /// <summary>
        /// When the hat is an objective, each carrot reports to LevelObjectives. The view makes
        /// that report as part of its carrot animation; without a view, the report is made at once
        /// so the objective still counts.
        /// </summary>
        void CreateCarot()
        {
            System.Func<Vector3> curveCall = null;
            if (LevelObjectives.instance.IsObjective(this))
            {
                curveCall = () =>
                {
                    return LevelObjectives.instance.OnPlayobjectDestroyed(this, false);
                };
            }

            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.CreateCarot(curveCall));
            }
            else
            {
                curveCall?.Invoke();
            }

        }
        /// <summary>
        /// The carrot is made before base.OnHit checks GetCanBeHit, so even a refused hit produces
        /// one.
        /// </summary>
        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            CreateCarot();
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

        public override bool GetNeverBeDestroyed()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.RabitHat).GetComponent<RabitHatUI>();
            return uiObject;
        }
    }

}
