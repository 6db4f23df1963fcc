/*
 * Draws the soap and sends one bubble flight to each target tile. The shared counter is raised
 * once for the whole batch. Only the flight for the last tile lowers it and runs the action that
 * creates all the bubbles. The soap is destroyed as soon as the flights start.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BlockBlastTwo
{
	public class SoapBUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;

		public override void Init()
		{
			base.Init();
			transform.SetParent(Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
			gameObject.SetActive(true);
		}
		public void CreateBubble(CounterByReferance counter, List<Tile> aroundTiles, Action action)
		{
			counter.counter++;

			// With an empty list the counter is raised and lowered at once, and the action never
			// runs.
			if (aroundTiles.Count == 0)
			{
				counter.counter--;
			}
			for (int i = 0; i < aroundTiles.Count; i++)
			{
				GameObject line = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
				GameObject copy = new GameObject();

				copy.transform.SetParent(line.transform);
				copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ReferanceHandler.instance.Bubble);
				copy.transform.localPosition = Vector3.zero;
				copy.SetActive(true);
				copy.AddComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Bubble;

				copy.GetComponent<SpriteRenderer>().sortingOrder = 3;

				line.transform.position = transform.position;
				line.transform.localScale = Vector3.one;
				CurveLerp curveLerp = line.GetComponent<CurveLerp>();
				curveLerp.bendMultiplyP = 0.5f;
				curveLerp.bendMultiplyN = -1;
				curveLerp.duration = 0.6f;
				curveLerp.startScale = 0.4f;
				curveLerp.endScale = 1f;
				// Copies i for the closure. With 3 tiles, only the callback for index 2 decrements
				// the counter and runs the action.
				int index = i;
				curveLerp.Show(aroundTiles[i].GetPosition(), true
					, new Action(() => { if (index == aroundTiles.Count - 1) { counter.counter--; action(); } }));
				line.SetActive(true);
			}
			objectLogic.DestroySelfDisableEffect(true, false);
			Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);
		}
	}
}
