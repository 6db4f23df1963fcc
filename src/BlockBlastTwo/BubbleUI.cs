/*
 * Places the bubble view on the board at tile scale. On every hit, it plays a pop sound and fires
 * the explode effect before the base handling.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class BubbleUI : PlayObjectBaseUI
    {
        [SerializeField] GameObject BubbleExplodeEffect;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);

            transform.localScale =
                GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, sizeMultiplyVal: 1);

            gameObject.SetActive(true);
        }


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);
            // Unlike the break-effect views, this runs on every hit, not only when lives reach
            // zero.
            GameObject burstEffect = ReferanceHandler.Get(BubbleExplodeEffect);
            burstEffect.transform.position = transform.position;
            burstEffect.SetActive(true);
            base.OnHitEvent(data, counter);
        }
    }
}
