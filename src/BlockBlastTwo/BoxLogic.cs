/*
 * A box that can't be touched but is hit by neighboring clears. Its view comes from the Box
 * prefab.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class BoxLogic : PlayObjectBaseLogic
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
            // The prefab's PlayObjectBaseUI component is returned as this object's view.
            GameObject clone = 
                Object.Instantiate(PrefabsReferance.instance.Box);
            return clone.GetComponent<PlayObjectBaseUI>(); 
        }
    }
}
