/*
 * View for the duck. Init parents it to the board and scales it to one tile. It caches the
 * animator and puts its single maskable sprite and the mask on a fresh sorting layer so the mask
 * affects only this duck. ToggleState plays the open or close clip and the shared vault/duck
 * sound, so Init must have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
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
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
            int layerId = GameHandler.instance.GetNewLayerId();
            maskable.sortingLayerID = SortingLayerHelper.GetID(layerId);
            // The mask acts only on renderers of this layer whose sorting order is between back 0
            // and front 20.
            mask.isCustomRangeActive = true;
            mask.frontSortingLayerID = SortingLayerHelper.GetID(layerId);
            mask.backSortingLayerID = SortingLayerHelper.GetID(layerId);
            mask.frontSortingOrder = 20;
            mask.backSortingOrder = 0;
        }

        public void ToggleState(bool state)
        {
            mator.Play(state ? "duckOpen" : "duckClose");
            Audio.instance.playSound("BlockBlast2-vault_duck", 0.05f);
        }
    }
}
