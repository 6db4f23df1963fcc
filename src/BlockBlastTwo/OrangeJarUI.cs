/*
 * Shows an orange jar on the board. On the first hit the logic calls ChangeSprite to swap in the
 * candy sprite and play a glass sound. When the view receives a hit event with one life left, it
 * sets the candy sprite and starts OnCantClick with the shared counter.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class OrangeJarUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite OrangeCandySprite;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);

            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
            }
            else if (objectLogic.objectLives == 1)
            {
                // Repeats the sprite swap so the view is correct even if ChangeSprite was skipped
                // because the logic had no view reference.
                MainSprite.sprite = OrangeCandySprite;
                StartCoroutine(OnCantClick(counter));
            }

            base.OnHitEvent(data, counter);
        }

        public void ChangeSprite()
        {
            MainSprite.sprite = OrangeCandySprite;
            Audio.instance.playSound("BlockBlast2-glasshit", 0.05f);
        }
    }
}
