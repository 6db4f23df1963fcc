/*
 * Draws a multi-tile light wall by cloning one sprite part for each occupied tile. The part is
 * picked from which of that tile's four side neighbours also belong to the wall. Position must run
 * before TakeHit, because it fills the tile-to-part map that TakeHit reads. TakeHit sends a tile's
 * "light" child along a curve, and ShowExplosion plays one explode effect per occupied tile.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
	/// <summary>
	/// Light wall graphic object.
	/// </summary>
	public class LightWallUI : PlayObjectBaseUI {
		/// <summary>
		/// Template parts: Position clones them rather than moving them, so one template can serve
		/// several tiles.
		/// </summary>
		public SpriteRenderer MainSprite, UpLeft, Up,UpRight,Right,DownRight,Down,DownLeft,Left,Middle,HorizontalLeft,HorizontalRight,HorizontalMiddle,VerticalUp,VerticalDown,VerticalMiddle,One;
		/// <summary>
		/// Filled by Position with one cloned part per occupied tile; TakeHit looks parts up here.
		/// </summary>
		Dictionary<Tile, Transform> tilePartsDic = new Dictionary<Tile, Transform>();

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
		/// Position the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
		public override void Position (Vector3 position) {
			base.Position (position);

			int count = objectLogic.CurrentTiles.Count;

			bool isHorizontal = objectLogic.CurrentTiles.Count == 1 || objectLogic.CurrentTiles [0].GetX () == objectLogic.CurrentTiles [1].GetX ();

			Vector3[] offsets = new Vector3[count];
			Transform[] newTransforms = new Transform[count];
			for (int i = 0; i < count; i++) {
				// Record the original object position
				offsets [i] = GraphicHelper.GetPositionInBoardWorld (
					objectLogic.CurrentTiles [i].GetX (),
					objectLogic.CurrentTiles [i].GetY ());
				Tile ctile = objectLogic.CurrentTiles[i];
				int u = 0;
				int d = 0;
				int l = 0;
				int r = 0;
				// Counts wall tiles one step away on each side of ctile; below, only zero versus
				// non-zero matters.
				for (int j = 0; j < count; j++) {
					Tile cutile = objectLogic.CurrentTiles [j];
					if (ctile.GetY () == cutile.GetY () && ctile.GetX () - 1 == cutile.GetX ()) {
						l++;
					}
					if (ctile.GetY () == cutile.GetY () && ctile.GetX () + 1 == cutile.GetX ()) {
						r++;
					}
					if (ctile.GetY () + 1 == cutile.GetY () && ctile.GetX () == cutile.GetX ()) {
						u++;
					}
					if (ctile.GetY () - 1 == cutile.GetY () && ctile.GetX () == cutile.GetX ()) {
						d++;
					}
				}
				Transform tilepart = null;
				// Each of these masks covers a different neighbour pattern. Example: neighbours
				// only at Y-1 and X+1 give u=0, d>0, l=0, r>0, so the tile takes UpLeft.
				if (u == 0 && d > 0 && l == 0 && r > 0) {
					tilepart = UpLeft.transform;
				}
				if (u == 0 && d > 0 && l > 0 && r > 0) {
					tilepart = Up.transform;
				}
				if (u == 0 && d > 0 && l > 0 && r == 0) {
					tilepart = UpRight.transform;
				}
				if (u > 0 && d > 0 && l > 0 && r == 0) {
					tilepart = Right.transform;
				}
				if (u > 0 && d == 0 && l > 0 && r == 0) {
					tilepart = DownRight.transform;
				}
				if (u > 0 && d == 0 && l > 0 && r > 0) {
					tilepart = Down.transform;
				}
				if (u > 0 && d == 0 && l == 0 && r > 0) {
					tilepart = DownLeft.transform;
				}
				if (u > 0 && d > 0 && l == 0 && r > 0) {
					tilepart = Left.transform;
				}
				if (u > 0 && d > 0 && l > 0 && r > 0) {
					tilepart = Middle.transform;
				}
				if (u == 0 && d == 0 && l == 0 && r > 0) {
					tilepart = HorizontalLeft.transform;
				}
				if (u == 0 && d == 0 && l > 0 && r > 0) {
					tilepart = HorizontalMiddle.transform;
				}
				if (u == 0 && d == 0 && l > 0 && r == 0) {
					tilepart = HorizontalRight.transform;
				}
				if (u == 0 && d > 0 && l == 0 && r == 0) {
					tilepart = VerticalUp.transform;
				}
				if (u > 0 && d > 0 && l == 0 && r == 0) {
					tilepart = VerticalMiddle.transform;
				}
				if (u > 0 && d == 0 && l == 0 && r == 0) {
					tilepart = VerticalDown.transform;
				}
				// A one-tile wall overrides any earlier choice with the single-tile part.
				if (count == 1) {
					tilepart = One.transform;
				}
				// The clone copies the template's parent, local scale and local position; its
				// world position is set in the next loop.
				GameObject go = (GameObject)Instantiate (tilepart.gameObject);
				go.transform.SetParent (tilepart.parent);
				go.transform.localScale = tilepart.localScale;
				go.transform.localPosition = tilepart.localPosition;
				tilepart = go.transform;

				newTransforms [i] = tilepart;
			}
			// Positions are applied only after every part has been cloned. Dictionary.Add throws
			// if a tile is already a key, so each tile maps to one part.
			for (int i = 0; i < count; i++) {
				newTransforms[i].transform.position = offsets[i];
				newTransforms [i].gameObject.SetActive (true);
				tilePartsDic.Add (objectLogic.CurrentTiles [i], newTransforms [i]);
			}
		}

		public void TakeHit (Tile tile) {
			// The tile must already have a part from Position, or the indexer throws
			// KeyNotFoundException.
			SpriteRenderer light = tilePartsDic[tile].Find ("light").GetComponent<SpriteRenderer> ();
			light.sortingOrder = 10;
			GameObject obj = light.gameObject;
			// The world scale is kept so that, once reparented under the unscaled curve root, the
			// light keeps its on-screen size.
			Vector3 scale = obj.transform.lossyScale;
            GameObject all = Instantiate(ReferanceHandler.instance.CurveSprite);
			all.transform.position = obj.transform.position;
			all.transform.localScale = Vector3.one;
			obj.transform.SetParent (all.transform);
			obj.transform.localScale = scale;
			obj.transform.localPosition = Vector3.zero;
			obj.SetActive (true);

			float range = 4;
			Vector3 rand = transform.position;
			rand.y = -10;
			// Target x is this object's x plus 4 * r - 2, with r in [0, 1.01]: r = 0.5 gives no
			// offset and r = 1.01 gives +2.04. Target y is fixed at -10.
			rand.x += (range * Random.Range (0,1.01f)) - range * 0.5f;
			all.GetComponent<CurveLerp> ().Show (rand,true, null);
		}

		public void ShowExplosion () {
			for (int i = 0; i < objectLogic.CurrentTiles.Count; i++) {
				// Uses one pooled effect per tile, each with the first child sprite and this
				// object's world scale.
				ExplodeEffect ef = ReferanceHandler.Get (ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect> ();
				ef.gameObject.SetActive (true);
				ef.transform.position = GraphicHelper.GetPositionInBoardWorld (
					objectLogic.CurrentTiles [i].GetX (),
					objectLogic.CurrentTiles [i].GetY ());
				ef.transform.localScale = transform.lossyScale;
				ef.ShowEffect (GetComponentInChildren<SpriteRenderer>().sprite);
			}
		}
	}
}
