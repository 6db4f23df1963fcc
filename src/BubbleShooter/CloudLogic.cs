/*
 * Clouds report that they block falling, can be hit by neighbours, and explode when hit. The
 * prefab supplies their visual.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class CloudLogic : BallBaseLogic
    {

        public override bool GetIsBlockFallDown()
        {
            return true;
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
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.CLOUD);
            return g.GetComponent<BallBaseUI>();
        }



    }
}
