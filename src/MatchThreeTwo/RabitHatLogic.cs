/*
 * Game logic for a hat piece that the player cannot touch and that is never destroyed. It can be
 * hit by its neighbors, and every hit triggers a carrot before the base hit handling runs. While
 * the hat's objective is counted and not yet completed, each carrot reports one objective unit and
 * flies to the objective display through RabitHatUI.
 */
using System;
using UnityEngine;

namespace MatchThreeTwo
{
    public class RabitHatLogic : PlayObjectBaseLogic
    {
        RabitHatUI uiObject = null;
        public override void OnCreate()
        {
            base.OnCreate();
            // The huge life count keeps hits from bringing objectLives to zero in practice.
            objectLives = 1000000;
        }
        /// <summary>
        /// The objective report is wrapped in a lambda so RabitHatUI can call it at the start of
        /// the carrot animation. Without a view, it is called right away so the objective still
        /// counts.
        /// </summary>
        private void CreateCarot()
        {
            Func<Vector3> action = null;
            if (LevelObjectives.instance.IsObjective(this))
            {
                action = () => {
                    Vector3 hitPosition = LevelObjectives.instance.OnPlayobjectDestroyed(this, false);
                    return hitPosition;
                };
            }
            if (uiObject != null)
            {
                // Once this pair's objective is completed, createCarrot latches to false and stays
                // false for the life of this object.
                createCarrot = createCarrot ? !LevelObjectives.instance.IsSpecificObjectiveCompleted(new MainAndSub(MainType, SubType)) : createCarrot;
                if (createCarrot)
                {
                    uiObject.StartCoroutine(uiObject.CreateCarot(action));
                }
            }
            else
            {
                if (action != null)
                {
                    action();
                }
            }
        }
        bool createCarrot = true;
        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            CreateCarot();
            base.OnHit(hitter, counter, ignoreCreation);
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
