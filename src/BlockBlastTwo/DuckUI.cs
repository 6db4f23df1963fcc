/*
 * Places the duck on the board, masks its single maskable renderer, and plays open or close
 * animations when DuckLogic asks. ToggleState relies on Init having run, because Init is where the
 * Animator is found.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class DuckUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;

        Animator mator;

        public SpriteMask mask;
        public SpriteRenderer maskable;

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();

            // The new sorting layer is shared only by maskable and the mask's range, so the mask
            // clips that one renderer.
            int maskableLayer = GameHandler.instance.GetNewLayerId();
            maskable.sortingLayerID = SortingLayerHelper.GetID(maskableLayer);

            mask.isCustomRangeActive = true;
            mask.frontSortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            mask.backSortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            mask.frontSortingOrder = 20;
            mask.backSortingOrder = 0;
        }

        public void ToggleState(bool state)
        {
            mator.Play(state ? "duckOpen" : "duckClose");
            Audio.instance.playSound("BlockBlast2-vault_duck");
        }
    }
}
