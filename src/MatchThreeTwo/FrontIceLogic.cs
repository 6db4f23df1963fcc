/*
 * An overlay piece that isn't the tile's main object: it can't be touched, doesn't fall and blocks
 * touches on its tile.
 */
using System;
using UnityEngine;

namespace MatchThreeTwo
{
    public class FrontIceLogic : PlayObjectBaseLogic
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

        /// <summary>
        /// True here, so the tile under the ice can't be touched until the ice is gone.
        /// </summary>
        public override bool GetIsBlockTileTouch()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return UnityEngine.Object.Instantiate(PrefabsReferance.instance.FrontIce).GetComponent<PlayObjectBaseUI>();
        }
    }
}
