/*
 * Makes a five-life piece that neighbours can hit but the player cannot touch. Every hit sends out
 * a toast before base hit handling. If the piece counts toward a level objective, the toast also
 * reports that objective and flies to it.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ToasterAllColorsLogic : PlayObjectBaseLogic
    {
        ToasterAllColorsUI uiObject;
        public ToasterAllColorsLogic() { }
        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 5;
        }

        private void CreateToast()
        {
            // The objective callback exists only for objective pieces; it reports one destroyed
            // objective and returns the position to fly toward.
            System.Func<Vector3> objAction = null;
            if (LevelObjectives.instance.IsObjective(this))
                objAction = () => LevelObjectives.instance.OnPlayobjectDestroyed(this, false);


            if (uiObject != null)
                uiObject.StartCoroutine(uiObject.CreateToast(objAction));
            else
                objAction?.Invoke();
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            CreateToast();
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
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ToasterAllColors).GetComponent<ToasterAllColorsUI>();
            return uiObject;

        }
    }
}
