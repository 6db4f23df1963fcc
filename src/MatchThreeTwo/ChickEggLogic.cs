/*
 * Defines the chick egg: a piece with 4 lives that neighbours can hit.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChickEggLogic : PlayObjectBaseLogic
    {
        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 4;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.ChickEgg).GetComponent<PlayObjectBaseUI>();
        }
    }
}
