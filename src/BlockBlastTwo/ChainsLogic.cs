/*
 * Chains on a tile that can't be touched, aren't main and don't fall. They block touching the tile
 * and falling through it, are hit by neighbors and report destroy priority 1.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChainsLogic : PlayObjectBaseLogic
    {
     
        public ChainsLogic() : base()
        {

        }
        //Chains
        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override bool GetIsFallDown()
        {
            return false;
        }
         
        /// <summary>
        /// Returning true here and in GetIsBlockFallDown lets the chains lock the tile's other
        /// content.
        /// </summary>
        public override bool GetIsBlockTileTouch()
        {
            return true;
        }

        public override bool GetIsBlockFallDown()
        {
            return true;
        }

        public override int GetDestroyPriority()
        {
            return 1; 
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject clone =
                 Object.Instantiate(PrefabsReferance.instance.Chains);
            return clone.GetComponent<PlayObjectBaseUI>(); 
        }
    }
}
