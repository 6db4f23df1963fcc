/*
 * Defines foam, which can be hit by all types, reports itself as pass-through and blocks falling
 * down; its visual comes from the FOAM prefab.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class FoamLogic : BallBaseLogic
    {
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.ALL;
        }
        public override bool GetIsPassThrough()
        {
            return true;
        }
        public override bool GetIsBlockFallDown()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.FOAM).GetComponent<BallBaseUI>();
        }
    }
}
