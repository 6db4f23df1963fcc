using UnityEngine;

namespace MatchThreeTwo
{
	/// <summary>
	/// Money vault ui.
	/// </summary>
	public class MoneyVaultUI : PlayObjectBaseUI {
		public SpriteRenderer MainSprite;
		public GameObject Moneyobj;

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
		}
		/// <summary>
		/// Changes the graphic.
		/// </summary>
		public void ChangeGraphic () {
			MainSprite.gameObject.SetActive (false);
			Moneyobj.SetActive (true);
			StartCoroutine (OnCantClick (new CounterByReferance()));
			GameObject go = ReferanceHandler.Get (ReferanceHandler.instance.EndGameBoostCreationEffect);
			go.transform.position = transform.position;
			go.SetActive (true);
		}
	}
}
