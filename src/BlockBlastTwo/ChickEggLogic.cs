/*
 * A chick egg with 4 lives, set in OnCreate. It can't be touched and is hit by neighbors.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChickEggLogic : PlayObjectBaseLogic
    {
        public ChickEggLogic() : base()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Overrides whatever the base OnCreate set. ChickEggUI indexes FrontLayers by this
            // count.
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

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject clone =
                 Object.Instantiate(PrefabsReferance.instance.ChickEgg);
            return clone.GetComponent<PlayObjectBaseUI>();
        }
    }
}
