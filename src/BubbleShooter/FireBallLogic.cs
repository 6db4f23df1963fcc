/*
 * Defines the fireball, a boost that cannot itself be hit. It can hit neighbors and is flagged to
 * hit all, and it returns 0.02 as its hit distance delay. OnHit and OnDestroy only pass through to
 * the base behavior.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class FireBallLogic : BallBaseLogic
    {
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }
        public override bool GetCanHitNeighbor()
        {
            return true;
        }
        public override bool GetIsBoost()
        {
            return true;
        }
        public override bool GetIsHitAll()
        {
            return true;
        }
        /// <summary>
        /// Returned to the base logic as the hit distance delay; how the delay is applied is
        /// decided there.
        /// </summary>
        public override float GetHitDistanceDelay()
        {
            return 0.02f;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.FIREBALL).GetComponent<BallBaseUI>();
        }
        public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            base.OnHit(hitter, counter);
        }
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
        {
            base.OnDestroy(disableEvents, counter);
        }
    }
}
