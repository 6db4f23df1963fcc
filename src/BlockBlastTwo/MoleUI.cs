/*
 * Gives each mole its own sorting layer so that its SpriteMask acts only on its own sprites. The
 * maskable renderers and both ends of the mask's custom range use that layer, covering orders 0 to
 * 20. The show or hide animation is then set to match the logic's canExplode.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class MoleUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteMask mask;
        public SpriteRenderer[] maskable;

        Animator mator;

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();

            int id = GameHandler.instance.GetNewLayerId();
            for (int i = 0; i < maskable.Length; i++)
            {
                maskable[i].sortingLayerID = SortingLayerHelper.GetID(id);
            }

            mask.isCustomRangeActive = true;
            mask.frontSortingLayerID = SortingLayerHelper.GetID(id);
            mask.backSortingLayerID = SortingLayerHelper.GetID(id);
            mask.frontSortingOrder = 20;
            mask.backSortingOrder = 0;

            ToggleState((objectLogic as MoleLogic).canExplode);
        }

        public void ToggleState(bool state)
        {
            mator.Play(state ? "show" : "hide");
        }
    }
}
