/*
 * Defines a ball that explodes when hit. When it is destroyed by any route other than falling, it
 * charges one used move, refreshes the moves display and resets the boosts.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class DeathLogic : BallBaseLogic
    {
        /// <summary>
        /// Set by OnFall so that a fall, which likely ends in destruction, skips the move penalty
        /// in OnDestroy.
        /// </summary>
        bool ignoreDestroy;
        public override bool GetExplodeOnHit()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.DEATH).GetComponent<BallBaseUI>();
        }
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
        {
            if (!ignoreDestroy)
            {
                // The penalty is applied before base.OnDestroy runs.
                GameHandler.instance.MovesUsed++;
                GameHandler.instance.UpdateMovesUI();
                GameHandler.instance.ResetBoosts();
            }
            base.OnDestroy(disableEvents, counter);
        }
        public override void OnFall(CounterByReferance counter, int lowestY)
        {
            ignoreDestroy = true;
            base.OnFall(counter, lowestY);
        }
    }
}
