/*
 * A two-life bulb that recovers. A hit resets hitTurns to 0 and switches the view on, each
 * finished move adds one, and once hitTurns reaches hitTurnsMax, lives go back to 2. For example,
 * after a hit, three move finishes give 1, 2 and 3 and restore 2 lives.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class LightbulbLogic : PlayObjectBaseLogic
    {
        public const int hitTurnsMax = 3;
        private LightbulbUI uiObject;

        private int hitTurns;

        public override void OnCreate()
        {
            // Starts at the maximum, as if no hit had happened recently.
            hitTurns = 3;

            base.OnCreate();

            // Paired with the removal in OnDestroy so that a destroyed bulb stops counting moves.
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;

            objectLives = 2;
        }

        void OnMoveFinish()
        {
            hitTurns += 1;

            if (uiObject != null) uiObject.ToggleState(hitTurns);

            if (hitTurns >= hitTurnsMax) objectLives = 2;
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
            GameObject prefab = PrefabsReferance.instance.Lightbulb;
            uiObject = Object.Instantiate(prefab).GetComponent<LightbulbUI>();

            return uiObject;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            hitTurns = 0;
            if (uiObject != null) uiObject.ToggleState(hitTurns);

            base.OnHit(hitter, counter);
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            base.OnDestroy(disableEvents);
        }
    }
}
