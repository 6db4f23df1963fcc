/*
 * Shows the chocolate egg. On its first hit it swaps to the second sprite, plays a sound, briefly
 * blocks clicks and spawns a creation effect at the egg.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChocolateEggUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite SecondSprite;

        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1.0f);
            this.gameObject.SetActive(true);
        }

        public void ChangeGraphic()
        {
            Audio.instance.playSound("BlockBlast2-chocolateegg");
            MainSprite.sprite = SecondSprite;
            // Uses a fresh counter, so this click block is not tied to the shared counter.
            StartCoroutine(OnCantClick(new CounterByReferance()));
            GameObject clone = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            clone.transform.position = this.transform.position;
            clone.SetActive(true);
        }
    }
}
