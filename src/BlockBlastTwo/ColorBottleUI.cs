/*
 * Draws the colour bottle on the board. It swaps the bottle to the sprite of its new colour with a
 * burst effect. It plays a spin-and-fall break effect when the last life is lost, unless the logic
 * has disabled break effects.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class ColorBottleUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] colorBallSprites;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }


        /// <summary>
        /// Runs the break effect only at zero lives, and before the base handler, so the current
        /// sprite is used for the falling pieces.
        /// </summary>
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {

            if (objectLogic.objectLives == 0 && objectLogic.disableBreakEffect == false)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
            }

            base.OnHitEvent(data, counter);
        }

        public void ChangeColor(PlayObjectBaseLogic.PlayObjectColor subType, CounterByReferance counter)
        {
            GameObject clone = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            clone.transform.position = transform.position;
            clone.SetActive(true);
            // Reads the logic's SubType rather than the subType argument. The index is value minus
            // 1, so COLOR1 maps to sprite 0.
            MainSprite.sprite = colorBallSprites[((int)objectLogic.SubType) - 1];
            // Uses the caller's counter, so the surrounding flow waits until the lock ends.
            StartCoroutine(OnCantClick(counter));
        }

    }
}
