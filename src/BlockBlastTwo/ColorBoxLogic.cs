/*
 * Defines a colour box that can't be touched and is hit by neighbours of the same colour only.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class ColorBoxLogic : PlayObjectBaseLogic
    {
        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.SAME_COLOR;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.ColorBox).GetComponent<PlayObjectBaseUI>();
        }
    }
}
