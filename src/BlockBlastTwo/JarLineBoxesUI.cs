/*
 * Builds the visuals of a jar laid along a row or column of tiles and breaks it apart piece by
 * piece. Position sorts the logic's tiles by Y and decides vertical or horizontal from the first
 * two. It places an end, middle or single piece on each tile and maps each tile to its piece.
 * TakeHit detaches the hit tile's jar child and flings it downward. ShowExplosion plays the break
 * effect on every covered tile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class JarLineBoxesUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		public SpriteRenderer HorizontalLeft;
		public SpriteRenderer HorizontalRight;
		public SpriteRenderer HorizontalMiddle;
		public SpriteRenderer VerticalUp;
		public SpriteRenderer VerticalDown;
		public SpriteRenderer VerticalMiddle;
		public SpriteRenderer One;

		Dictionary<Tile, Transform> tilePartsDic = new Dictionary<Tile, Transform> ();

		public override void Init()
		{
			base.Init();

			transform.SetParent (Board.instance.BoardParent, false);

			transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite);

			gameObject.SetActive(true);
		}

		public override void Position(Vector3 position)
		{
			base.Position(position);

			bool haveToChange = false;

			// Bubble sort the logic's own tile list by ascending Y in place, repeating passes
			// until one makes no swap; the piece choice below relies on index 0 having the lowest
			// Y.
			do {
				haveToChange = false;

				for (int n = objectLogic.CurrentTiles.Count - 1; n >= 1; n--) {

					Tile t1 = objectLogic.CurrentTiles [n];

					Tile t2 = objectLogic.CurrentTiles [n - 1];

					if (t1.GetY () < t2.GetY ()) {

						haveToChange = true;

						objectLogic.CurrentTiles [n - 1] = t1;

						objectLogic.CurrentTiles[n] = t2;

					}
				}
			} while(haveToChange == true);

			// Equal X on the first two tiles means vertical. A single tile counts as horizontal,
			// but it is then given the One piece anyway.
			int count = objectLogic.CurrentTiles.Count;

			//Checking for V or H

			bool vertical = count > 1 ? objectLogic.CurrentTiles [0].GetX () == objectLogic.CurrentTiles [1].GetX () : false;


			Vector3[] places = new Vector3[count];
			Transform[] sprites = new Transform[count];

			for (int n = 0; n < count; n++) {

				places [n] = GraphicHelper.GetPositionInBoardWorld (objectLogic.CurrentTiles [n].GetX (), objectLogic.CurrentTiles [n].GetY ());

				if (n == 0 && vertical == true) {

					sprites [n] = VerticalDown.transform;
				}

				// Index 1 is the closing end piece when there are two tiles and the middle piece
				// when there are three.
				if (n == 1 && vertical == true) {

					sprites [n] = n == count - 1 ? VerticalUp.transform : VerticalMiddle.transform;

				}

				if (n == 2 && vertical == true) {

					sprites [n] = VerticalUp.transform;
				}


				if (n == 0 && vertical == false) {

					sprites [n] = HorizontalLeft.transform;
				}

				if (n == 1 && vertical == false) {

					sprites [n] = n == count - 1 ? HorizontalRight.transform : HorizontalMiddle.transform;

				}

				if (n == 2 && vertical == false) {

					sprites [n] = HorizontalRight.transform;
				}

				if (count == 1) {
					sprites [n] = One.transform;
				}
			}

			for(int n = 0; n < count; n++)
			{
				sprites [n].transform.position = places [n];
				sprites [n].gameObject.SetActive (true);

				// The map lets TakeHit find the piece for the tile the logic reports as hit.
				tilePartsDic.Add (objectLogic.CurrentTiles [n], sprites [n]);
			}
		}

		public void TakeHit(Tile tile)
		{
			// The hit tile's jar child is reparented under a new curve sprite with its world scale
			// kept, so it flies off while the rest of the piece stays.
			SpriteRenderer jar = tilePartsDic [tile].Find ("jar").GetComponent<SpriteRenderer> ();

			jar.sortingOrder = 10;

			GameObject scaler = jar.gameObject;

			Vector3 scale = scaler.transform.lossyScale;

			GameObject jarSprite = Instantiate (ReferanceHandler.instance.CurveSprite);

			jarSprite.transform.position = scaler.transform.position;
			jarSprite.transform.localScale = Vector3.one;

			scaler.transform.SetParent (jarSprite.transform);
			scaler.transform.localScale = scale;
			scaler.transform.localPosition = Vector3.zero;
			scaler.SetActive (true);

			float width = 4f;

			Vector3 endPos = transform.position;

			endPos.y = -10f;

			// The landing x is random within about 4 units around the jar's centre, at y = -10.
			endPos.x += width * UnityEngine.Random.Range (0f, 1.01f) - width * 0.5f;

			jarSprite.GetComponent<CurveLerp> ().Show (endPos, true, null);

			Audio.instance.playSound ("BlockBlast2-glasshit", 0.05f);
		}

		public void ShowExplosion()
		{
			for (int n = 0; n < objectLogic.CurrentTiles.Count; n++) {
				
				BreakEffect.instance.transform.position = objectLogic.CurrentTiles [n].GetPosition ();

				BreakEffect.instance.CreateSpinFallDown (MainSprite.sprite);
			}
		}
	}
}
