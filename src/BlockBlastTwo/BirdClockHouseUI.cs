/*
 * Sizes the clock house to one tile on the board and plays its open or close animation.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class BirdClockHouseUI :PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		Animator mator;
		public override void Init ()
		{
			base.Init ();

			transform.SetParent (Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite, 1f);
			BreakEffect.instance.Cache (MainSprite.sprite);

			this.gameObject.SetActive (true);

			mator = GetComponentInChildren<Animator> ();
		}
		public void ToggleState(bool state){
			// Init must run first, because mator is only looked up there.
			mator.Play (state ? "birdClockHouseOpen" : "birdClockHouseClose");
		}
	}
}
