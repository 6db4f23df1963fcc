/*
 * Defines the bubble piece's rules: it cannot be touched, is not the tile's main object, does not
 * fall, and reports a spread priority of 2. Its view is a fresh copy of the bubble prefab.
 */
using UnityEngine;
namespace MatchThreeTwo
{
    public class BubbleLogic : PlayObjectBaseLogic
    {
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
        public override int GetSpreadPriority()
        {
            return 2;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.Bubble).GetComponent<PlayObjectBaseUI>();
        }
    }
}
