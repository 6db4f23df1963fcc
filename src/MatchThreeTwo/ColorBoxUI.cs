/*
 * Shows a colour box, choosing its sprite from its colour, and plays an explosion when it reaches
 * zero lives.
 */
namespace MatchThreeTwo
{
    using UnityEngine;

    public class ColorBoxUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] boxesSprites;

        public override void Init()
        {
            // Only a piece already on a tile gets a colour sprite; otherwise the prefab's default
            // sprite stays.
            if (objectLogic.CurrentTile != null)
            {
                MainSprite.sprite = boxesSprites[(int)objectLogic.SubType - 1];
            }
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            // The scale is computed after the sprite swap, so it fits the sprite that was chosen.
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                effect.gameObject.SetActive(true);
                effect.transform.position = transform.position;
                effect.transform.localScale = transform.lossyScale;
                // The burst uses the sprite of the first child SpriteRenderer found.
                effect.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite);
            }

            base.OnHitEvent(data, counter);
        }
    }
}
