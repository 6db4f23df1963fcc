/*
 * A box piece that breaks only from same-colour hits by neighbours and falls only straight down;
 * its UI comes from the ColorBox prefab.
 */
namespace MatchThreeTwo
{
    using UnityEngine;

    public class ColorBoxLogic : PlayObjectBaseLogic
    {
        public ColorBoxLogic()
        {
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.SAME_COLOR;
        }

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }


        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.ColorBox).GetComponent<PlayObjectBaseUI>();
        }
    }
}
