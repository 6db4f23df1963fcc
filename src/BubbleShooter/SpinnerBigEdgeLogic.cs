namespace BubbleShooter {
    using System;
    using UnityEngine;

    /// <summary>
    /// Logic
    /// </summary>
    public class SpinnerBigEdgeLogic : BallBaseLogic {

        public bool managed;
        public bool isEdge;
        public int distanceFromCenter;

        public Func<Tile, Tile, bool> directionFunc;

        /// <summary>
        /// Constructor
        /// </summary>
        public SpinnerBigEdgeLogic() {
        }

        /// <summary>
        /// Main type
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMain() {
            return false;
        }

        /// <summary>
        /// Cant
        /// </summary>
        /// <returns></returns>
        public override bool CanMoveConveyorBelt() {
            return false;
        }

        /// <summary>
        /// Hit type
        /// </summary>
        /// <returns></returns>
        public override CanBeHitTypes GetCanBeHitType() {
            return CanBeHitTypes.NON;
        }

        /// <summary>
        /// The part that hit center will be searched, so we need priority
        /// </summary>
        /// <returns></returns>
        public override int GetHitPriority() {
            return 1;
        }

        /// <summary>
        /// not for fall
        /// </summary>
        /// <returns></returns>
        public override bool UsedForEmptyForFall() {
            return false;
        }

        /// <summary>
        /// UI
        /// </summary>
        /// <returns></returns>
        public override BallBaseUI CreatePlayObjectUI() {
            return GameObject.Instantiate(PrefabReferance.instance.SPINNER_BIG_EDGE).GetComponent<SpinnerBigEdgeUI>();
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="disableEvents"></param>
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter) {

            base.OnDestroy(disableEvents, counter);
        }
    }
}
