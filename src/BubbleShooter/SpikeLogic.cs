namespace BubbleShooter {
    using UnityEngine;

    /// <summary>
    /// Ball logic
    /// </summary>
    public class SpikeLogic : BallBaseLogic {

        /// <summary>
        /// Constructor
        /// </summary>
        public SpikeLogic() {
        }

        /// <summary>
        /// Can be hit
        /// </summary>
        /// <returns></returns>
        public override CanBeHitTypes GetCanBeHitType() {
            return CanBeHitTypes.BOOST;
        }

        /// <summary>
        /// Should explode on hit
        /// </summary>
        /// <returns></returns>
        public override bool GetExplodeBubbleOnHit() {
            return true;
        }

        /// <summary>
        /// UI
        /// </summary>
        /// <returns></returns>
        public override BallBaseUI CreatePlayObjectUI() {
            return GameObject.Instantiate(PrefabReferance.instance.SPIKE).GetComponent<BallBaseUI>();
        }
    }
}
