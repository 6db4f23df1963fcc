/*
 * A balloon only takes hits from a same-colour or hit-all hitter, counts for colour matches, can
 * hit neighbours, blocks falling and uses the balloon prefab.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class BalloonLogic : BallBaseLogic
    {
        /// <summary>
        /// Pass-through only when ManipulatedBool is false.
        /// </summary>
        public override bool GetIsPassThrough()
        {
            return ManipulatedBool ? false : true;
        }
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.SAME_COLOR;
        }

        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool GetCanBeUsedForColorMatch()
        {
            return true;
        }

        public override bool GetIsBlockFallDown()
        {
            return true;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            return MonoBehaviour.Instantiate(PrefabReferance.instance.BALLOON).GetComponent<BallBaseUI>();
        }
    }
}
