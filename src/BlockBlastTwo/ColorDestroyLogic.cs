/*
 * Defines a colour bomb boost. When triggered, it hits every board tile of its own colour, as
 * Board returns them. If it is destroyed through DestroySelfDisableEffect, it only hits its own
 * tile. The UI hit delay comes from ColorDestroyUI's static formula, so logic and visuals use the
 * same timing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    [System.Serializable]
    public class ColorDestroyLogic : PlayObjectBaseLogic
    {
        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool GetIsBoost()
        {
            return true;
        }

        public override int GetSpreadPriority()
        {
            return 0;
        }

        /// <summary>
        /// Set by DestroySelfDisableEffect and never reset, which narrows every later
        /// GetHitableTiles call to the bomb's own tile.
        /// </summary>
        private bool destroySelf;
        public override List<Tile> GetHitableTiles()
        {
            if (destroySelf)
            {
                return new List<Tile>() { CurrentTile };
            }
            // This instance is passed along with its colour to Board.
            return Board.instance.GetTilesOfColor(SubType, this);
        }

        private ColorDestroyUI uiObject;

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ColorDestroy).GetComponent<ColorDestroyUI>();

            return uiObject;
        }

        public override float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            return ColorDestroyUI.GetUIHitDelay(tile, hitableTiles);
        }

        public override void DestroySelfDisableEffect(bool force, bool disableEvents)
        {
            // Set before the base call, so anything the base triggers already sees the narrowed
            // target list.
            destroySelf = true;
            base.DestroySelfDisableEffect(force, disableEvents);
        }
    }
}
