/*
 * Sets up the vault's on-board sprite, animator and sprite mask, and plays open or close
 * animations when DiamondVaultLogic toggles its state. ToggleState relies on Init having run,
 * because Init is where the Animator is found in the children.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class DiamondVaultUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;

        Animator mator;

        public SpriteMask mask;
        public SpriteRenderer[] maskable;

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();

            // Every renderer in maskable shares one new sorting layer, and the mask's custom range
            // covers only that layer's orders 0 to 20, so the mask clips these renderers alone.
            int maskableLayer = GameHandler.instance.GetNewLayerId();
            for (int i = 0; i < maskable.Length; i++)
            {
                maskable[i].sortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            }

            mask.isCustomRangeActive = true;
            mask.frontSortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            mask.backSortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            mask.frontSortingOrder = 20;
            mask.backSortingOrder = 0;
        }

        public void ToggleState(bool state)
        {
            // true plays the open clip and false the close clip; the same sound plays both ways.
            mator.Play(state ? "diamondVaultOpen" : "diamondVaultClose");
            Audio.instance.playSound("BlockBlast2-vault_duck");
        }
    }
}
