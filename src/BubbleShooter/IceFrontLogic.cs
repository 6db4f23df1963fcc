/*
 * Defines the ice front: hit priority 1, can be hit by neighbors and explodes on hit. The ice
 * machine places these on adjacent tiles.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class IceFrontLogic : BallBaseLogic
    {
        public override int GetHitPriority()
        {
            return 1;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override bool GetExplodeOnHit()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.ICE_FRONT).GetComponent<BallBaseUI>();
        }
    }
}
