/*
 * Penguin ice has four lives, cannot be touched, takes hits only from neighbours, and stays fixed
 * until one life or fewer is left.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class PenguineIceLogic : PlayObjectBaseLogic
    {
        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 4;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDown()
        {
            return objectLives <= 1;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.PengiunIce).GetComponent<PlayObjectBaseUI>();
        }
    }
}
