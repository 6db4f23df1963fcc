/*
 * Shows a lego piece coloured by its SubType, which indexes ReferanceHandler's Lego sprite array,
 * scales it to one tile, and caches that sprite for the break effect.
 */
using UnityEngine;

namespace BlockBlastTwo {
    public class LegoColorUI : PlayObjectBaseUI {
        public SpriteRenderer MainSprite;

        public override void Init() {
            base.Init();

            MainSprite.sprite = ReferanceHandler.instance.Lego[(int)objectLogic.SubType];
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);

            BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);

            gameObject.SetActive(true);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter) {
            // The spin-fall copy appears only on the hit that ends the last life, and not when the
            // break effect is disabled.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect) {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);
            }

            base.OnHitEvent(data, counter);
        }
    }
}
