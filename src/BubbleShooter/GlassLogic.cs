/*
 * Defines glass, which explodes on hit and can be hit by neighbors; its visual comes from the
 * GLASS prefab.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class GlassLogic : BallBaseLogic
    {
        public override bool GetExplodeOnHit()
        {
            return true;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.GLASS).GetComponent<BallBaseUI>();
        }
    }
}
