/*
 * Defines a box that can be hit by neighbours, falls only vertically, and uses the Box prefab for
 * its UI.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BoxLogic : PlayObjectBaseLogic
    {

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.Box).GetComponent<PlayObjectBaseUI>();
        }
    }
}
