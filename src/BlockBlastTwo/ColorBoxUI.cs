/*
 * Draws the colour box with the sprite of its colour. It caches that sprite with the break effect,
 * and spins it down when the box loses its last life.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class ColorBoxUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] boxesSprites;

        public override void Init()
        {
            // The colour sprite is chosen only when the logic already sits on a tile. It is set
            // before the scale below, which is computed from this sprite.
            if (objectLogic.CurrentTile != null)
                MainSprite.sprite = boxesSprites[((int)objectLogic.SubType) - 1];

            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            // The break effect is handed this sprite early so it is ready when the box shatters.
            BreakEffect.instance.Cache(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && objectLogic.disableBreakEffect == false)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
            }

            base.OnHitEvent(data, counter);
        }
    }
}
