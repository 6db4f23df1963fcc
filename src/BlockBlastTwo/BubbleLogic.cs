/*
 * A bubble that can't be touched, isn't a main object and doesn't fall. It reports spread priority
 * 2 and builds its view from the Bubble prefab.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class BubbleLogic : PlayObjectBaseLogic
    {
        public BubbleLogic() : base()
        {

        }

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
        /// A fixed value. It is compared against other objects' priorities by code outside this
        /// class.
        /// </summary>
        public override int GetSpreadPriority()
        {
            return 2;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject clone =
                 Object.Instantiate(PrefabsReferance.instance.Bubble);
            return clone.GetComponent<PlayObjectBaseUI>(); 
        }
    }
}
