/*
 * Spike ball that flips between active and inactive after every finished move, and explodes a
 * hitting bubble only while active. The constructor subscribes to the move-finish event and
 * OnDestroy unsubscribes. Each flip starts the UI's on/off animation, so CreatePlayObjectUI must
 * have stored uiObject before the first move ends.
 */
namespace BubbleShooter {
    using UnityEngine;

    /// <summary>
    /// Logic
    /// </summary>
    public class SpikeToggleLogic : BallBaseLogic {

        SpikeToggleUI uiObject;
        public bool isActive;

        /// <summary>
        /// Constructor
        /// </summary>
        public SpikeToggleLogic() {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
        }

        /// <summary>
        /// Type
        /// </summary>
        /// <returns></returns>
        public override CanBeHitTypes GetCanBeHitType() {
            return CanBeHitTypes.BOOST;
        }

        /// <summary>
        /// Explode
        /// </summary>
        /// <returns></returns>
        public override bool GetExplodeBubbleOnHit() {
            // The ball can always be hit as a boost, but the bubble explodes only in the state the
            // move-finish handler last set.
            return this.isActive;
        }

        /// <summary>
        /// Switch state
        /// </summary>
        /// <param name="counter"></param>
        public void OnMoveFinishEvent(CounterByReferance counter) {
            // The state is flipped before the animation starts, so the clip played, "on" or "off",
            // matches the new state.
            this.isActive = !this.isActive;
            this.uiObject.StartCoroutine(this.uiObject.ToggleState(counter, this.isActive));
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="disableEvents"></param>
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter) {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents, counter);
        }

        /// <summary>
        /// UI
        /// </summary>
        /// <returns>UI</returns>
        public override BallBaseUI CreatePlayObjectUI() {
            this.uiObject = GameObject.Instantiate(PrefabReferance.instance.SPIKE_TOGGLE)
                .GetComponent<SpikeToggleUI>();
            return this.uiObject;
        }
    }
}
