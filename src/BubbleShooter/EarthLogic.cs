/*
 * Defines the earth ball: hit priority 1, can be hit by neighbors, and built from the EARTH
 * prefab; the earth bomb places these.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class EarthLogic : BallBaseLogic
    {
        public override int GetHitPriority()
        {
            return 1;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.EARTH).GetComponent<BallBaseUI>();
        }
    }
}
