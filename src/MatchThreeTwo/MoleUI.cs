using UnityEngine;

namespace MatchThreeTwo
{
	/// <summary>
	/// Mole item ui.
	/// </summary>
	public class MoleUI : PlayObjectBaseUI {
		public SpriteRenderer MainSprite;
		public SpriteMask mask;
		public SpriteRenderer[] maskable;
		Animator mator;
		
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init () {
			base.Init ();
			// Set the parent of this object to the game board
			this.transform.SetParent (Board.instance.BoardParent, false);
			// Set the local scale so the size of this object will match the size of a normal tile
			this.transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite, 1);
			this.gameObject.SetActive (true);
			mator = GetComponentInChildren<Animator> ();
			// Set masksble layer after the main layer
			int layerid = GameHandler.instance.GetNewLayerId();
			for (int i = 0; i < maskable.Length; i++) {
				maskable[i].sortingLayerID = SortingLayerHelper.GetID(layerid);
			}
			mask.isCustomRangeActive = true;
			mask.frontSortingLayerID = SortingLayerHelper.GetID(layerid);
			mask.backSortingLayerID = SortingLayerHelper.GetID(layerid);
			mask.frontSortingOrder = 20;
			mask.backSortingOrder = 0;
			ToggleState ((objectLogic as MoleLogic).canExplode);
		}
		/// <summary>
		/// Toggles the state.
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		public void ToggleState (bool state) {
			mator.Play (state?"show":"hide");
		}
	}
}
