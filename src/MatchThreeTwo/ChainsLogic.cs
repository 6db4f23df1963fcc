/*
 * Defines chains: an untouchable, non-main overlay that blocks both touches on its tile and
 * falling through it. It can be hit by neighbours and reports a destroy priority of 1.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChainsLogic: PlayObjectBaseLogic
    {
        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override bool GetIsFallDown()
        {
            return false;
        }

        public override bool GetIsBlockTileTouch()
        {
            return true;
        }

        public override bool GetIsBlockFallDown()
        {
            return true;
        }

        public override int GetDestroyPriority()
        {
            return 1;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.Chains).GetComponent<PlayObjectBaseUI>();
        }
    }
}
