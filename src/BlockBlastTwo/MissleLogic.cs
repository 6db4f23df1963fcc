/*
 * A boost that clears a whole line: a vertical missile hits Board.GetRowX of its x and any other
 * hits GetRowY of its y. It reports 0.05 as its hit distance delay and 1 as its spread priority,
 * and it builds from the Missle prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo {
    [System.Serializable]
    public class MissleLogic : PlayObjectBaseLogic {
        bool destroySelf;
        public override bool GetCanHitNeighbor() {
            return true;
        }

        public override float GetHitDistanceDelay() {
            return 0.05f;
        }
        public override bool GetIsBoost() {
            return true;
        }
        
        public override int GetSpreadPriority() {
            return 1;
        }

        public override List<Tile> GetHitableTiles() {
            // After DestroySelfDisableEffect, the missile hits only its own tile instead of a
            // line.
            if (destroySelf)
                return new List<Tile> { CurrentTile };

            return MainType == PlayObjectType.MISSLE_VERTICAL ? Board.instance.GetRowX(CurrentTile.GetX()) : Board.instance.GetRowY(CurrentTile.GetY());
        }

        public override PlayObjectBaseUI CreatePlayObjectUI() {
            GameObject prefab = PrefabsReferance.instance.Missle;
            return Object.Instantiate(prefab).GetComponent<PlayObjectBaseUI>();
        }

        public override void DestroySelfDisableEffect(bool force, bool disableEvents) {
            // Set before the base call so that any later query for hitable tiles sees it.
            destroySelf = true;
            base.DestroySelfDisableEffect(force, disableEvents);
        }
    }

}
