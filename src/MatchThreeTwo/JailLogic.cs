/*
 * A non-main overlay that can't be touched and doesn't fall. It blocks both touches and falling
 * through its tile and reports destroy priority 1.
 */
using Random = UnityEngine.Random;
 
namespace MatchThreeTwo
{
    public class JailLogic : PlayObjectBaseLogic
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

        public override bool GetIsBlockTileTouch()
        {
            return true;
        }

        /// <summary>
        /// True here, so pieces can't fall through a jailed tile.
        /// </summary>
        public override bool GetIsBlockFallDown()
        {
            return true;
        }

        public override int GetDestroyPriority()
        {
            return 1;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return UnityEngine.Object.Instantiate(PrefabsReferance.instance.Jail).GetComponent<PlayObjectBaseUI>();
        }
    }
}
