/*
 * Shows one rail tile on the board. SetSprite shows the straight sprite for a straight piece and
 * rotates it 90 degrees when vertical; a corner keeps its current sprite and is rotated to the
 * given angle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MatchThreeTwo
{
    public class RailsUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite strightSprite;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// A horizontal straight piece swaps to the straight sprite but leaves the current rotation
        /// unchanged.
        /// </summary>
        public void SetSprite(bool vertical, bool horizontal, float angel)
        {
            if (vertical || horizontal)
            {
                MainSprite.sprite = strightSprite;
                if (vertical)
                {
                    transform.localEulerAngles = new Vector3(0, 0, 90);
                }
            }
            else
            {
                transform.localEulerAngles = new Vector3(0, 0, angel);
            }
        }
    }
}
