/*
 * The chocolate egg's view. ChangeGraphic swaps to SecondSprite with a sound and a burst effect,
 * and blocks clicks briefly.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChocolateEggUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite SecondSprite;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);

            transform.localScale =
                GraphicHelper.GetScaleToTileSize(MainSprite.sprite, sizeMultiplyVal: 1);

            gameObject.SetActive(true);
        }

        public void ChangeGraphic()
        {
            Audio.instance.playSound("BlockBlast2-chocolateegg", 0.05f);
            MainSprite.sprite = SecondSprite;
            // Passes a fresh counter, so this click block isn't tracked by the caller's counter.
            StartCoroutine(OnCantClick(new CounterByReferance()));
            GameObject burstEffect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            burstEffect.transform.position = transform.position;
            burstEffect.SetActive(true);
        }
    }
}
