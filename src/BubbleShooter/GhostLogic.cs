/*
 * Defines the ghost, which flips between open and closed each time a move finishes. It copies the
 * new state into ManipulatedBool of every ball in its tile and starts the UI fade. A closed ghost
 * is pass-through, and it never counts as a main ball. It subscribes in its constructor and
 * unsubscribes when destroyed or when it falls.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class GhostLogic : BallBaseLogic
    {
        GhostUI uiObject;
        public bool isOpen = true;
        /// <summary>
        /// Subscribing here requires GameHandler.instance to exist whenever a ghost logic is
        /// constructed.
        /// </summary>
        public GhostLogic()
        {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
        }
        public void OnMoveFinishEvent(CounterByReferance counter)
        {
            // Starts open; the first finished move closes it, the next opens it, and so on.
            isOpen = !isOpen;
            for (int i = 0; i < CurrentTile.BallsInTile.Count; i++)
            {
                CurrentTile.BallsInTile[i].ManipulatedBool = isOpen;
            }
            // Relies on CreatePlayObjectUI having set uiObject before the first move finishes.
            uiObject.StartCoroutine(uiObject.ToggleState(counter, isOpen));
        }
        public override bool GetIsPassThrough()
        {
            // Open means it blocks shots; closed means shots pass through.
            return isOpen ? false : true;
        }
        public override bool GetIsMain()
        {
            return false;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabReferance.instance.GHOST).GetComponent<GhostUI>();
            return uiObject;
        }
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents, counter);
        }
        public override void OnFall(CounterByReferance counter, int lowestY)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnFall(counter, lowestY);
        }
    }
}
