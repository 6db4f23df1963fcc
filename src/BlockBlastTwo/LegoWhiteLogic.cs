/*
 * A white lego piece that cannot be touched and does not fall but can be hit by neighbours. Unlike
 * the coloured piece, it keeps the base hit type, and it builds from the LegoWhite prefab.
 */
using UnityEngine;
namespace BlockBlastTwo {
    public class LegoWhiteLogic : PlayObjectBaseLogic {
        public override bool GetCanBeTouched() {
            return false;
        }
        public override bool GetCanBeHitByNeighbor() {
            return true;
        }
        public override bool GetIsFallDown() {
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI() {
            GameObject prefab = PrefabsReferance.instance.LegoWhite;
            return Object.Instantiate(prefab).GetComponent<PlayObjectBaseUI>();
        }
    }
}
