/*
 * Shows a bubble on the board, scaled to one tile. When the bubble is hit, it spawns an explode
 * effect at its position before the base hit handling runs, and it plays only a pop sound in place
 * of the base explosion effect.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BubbleUI : PlayObjectBaseUI
    {
        [SerializeField]
        GameObject BubbleExplodeEffect;

        public override void Init()
        {
            base.Init();

            // Parenting with worldPositionStays false keeps the prefab's local transform relative
            // to the board. The scale is then derived from the first child sprite so the bubble
            // fills one tile.
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 1);

            this.gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The effect is placed and activated before base.OnHitEvent runs, so the effect is
            // already showing whatever the base does next.
            GameObject clone = ReferanceHandler.Get(BubbleExplodeEffect);
            clone.transform.position = this.transform.position;
            clone.SetActive(true);
            base.OnHitEvent(data, counter);
        }

        protected override void PlayExplosionEffect()
        {
            Audio.instance.playSound("BlockBlast2-bubblepop");
        }
    }
}
