/*
 * View for the diamond vault. Init parents it to the board and scales it to one tile. It caches
 * the child animator and puts every maskable sprite and the sprite mask on one newly requested
 * sorting layer, so the mask clips only this object's sprites. ToggleState plays the open or close
 * clip with a sound, and Init must run first because the animator is found there.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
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
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
            // Each vault asks for its own layer id, which keeps one vault's mask from cutting into
            // another vault's sprites.
            int layerId = GameHandler.instance.GetNewLayerId();
            for (int i = 0; i < maskable.Length; i++)
            {
                maskable[i].sortingLayerID = SortingLayerHelper.GetID(layerId);
            }
            // The custom range limits the mask to renderers on this layer whose sorting order lies
            // between the back value 0 and the front value 20.
            mask.isCustomRangeActive = true;
            mask.frontSortingLayerID = SortingLayerHelper.GetID(layerId);
            mask.backSortingLayerID = SortingLayerHelper.GetID(layerId);
            mask.frontSortingOrder = 20;
            mask.backSortingOrder = 0;
        }

        public void ToggleState(bool state)
        {
            mator.Play(state ? "diamondVaultOpen" : "diamondVaultClose");
            Audio.instance.playSound("BlockBlast2-vault_duck", 0.05f);
        }
    }
}
