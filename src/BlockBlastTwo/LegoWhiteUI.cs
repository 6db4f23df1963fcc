/*
 * Places the white lego view on the board at tile scale and caches its child sprite so the break
 * effect can reuse it when the piece is cleared.
 */
using UnityEngine;

namespace BlockBlastTwo {
    public class LegoWhiteUI : PlayObjectBaseUI {
        public override void Init() {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);

            BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);

            gameObject.SetActive(true);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter) {
            // Only the hit that leaves zero lives, with the effect enabled, drops the spin-fall
            // copy.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect) {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);
            }

            base.OnHitEvent(data, counter);
        }
    }
}
