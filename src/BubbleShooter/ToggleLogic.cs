/*
 * A ball that flips between open and closed after every finished move. When closed it is main, has
 * priority 1 and can only be hit without boost. When open it is not main, has priority 0 and must
 * be hit. It subscribes to GameHandler.OnMoveFinishEvent on construction and unsubscribes when it
 * falls or is destroyed.
 */
using System;
using UnityEngine;

namespace BubbleShooter
{
    public class ToggleLogic : BallBaseLogic
    {
        private ToggleUI uiObject;
        public bool isOpen;

        public ToggleLogic()
        {
            // Subscribes in the constructor, so GameHandler.instance must exist before a
            // ToggleLogic is created.
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
        }

        public void OnMoveFinishEvent(CounterByReferance counter)
        {
            isOpen = !isOpen;
            // uiObject is assigned in CreatePlayObjectUI, so that call has to happen before the
            // first move finishes.
            uiObject.StartCoroutine(uiObject.ToggleState(counter, isOpen));

        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return isOpen ? CanBeHitTypes.MANDATORY : CanBeHitTypes.NO_BOOST;
        }

        public override bool GetIsMain()
        {
            return !isOpen;
        }

        public override int GetHitPriority()
        {
            return isOpen ? 0 : 1;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            uiObject = UnityEngine.Object.Instantiate(PrefabReferance.instance.TOGGLE).GetComponent<ToggleUI>();
            return uiObject;
        }

        public override void OnFall(CounterByReferance counter, int lowestY)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnFall(counter, lowestY);
        }

        protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents, counter);
        }
    }
}
