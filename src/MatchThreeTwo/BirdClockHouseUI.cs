/*
 * Tile-sized visual whose animator plays the open state for true and the close state for false;
 * the animator is found in Init, so ToggleState needs Init to have run first.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BirdClockHouseUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        Animator mator;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
			mator = GetComponentInChildren<Animator>();
		}
		public void ToggleState(bool state)
        {
			mator.Play(state ? "birdClockHouseOpen" : "birdClockHouseClose");
        }
    }
}
