/*
 * Defines a board ball that players cannot touch but that neighbor hits can reach, shown by
 * instantiating the shared ball prefab.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class BallLogic : PlayObjectBaseLogic
    {
        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return MonoBehaviour.Instantiate(PrefabsReferance.instance.Ball).GetComponent<PlayObjectBaseUI>();
        }
    }
}
