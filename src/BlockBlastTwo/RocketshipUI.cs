/*
 * Draws a rocketship in its color with a fill bar, clipped by a SpriteMask whose height tracks how
 * many cubes have been collected. Each counted cube starts a coroutine that flies a copy of the
 * cube's item sprite to the rocketship along a CurveLerp; the mask is resized only when the copy
 * arrives. Each instance takes a new sorting layer from GameHandler and points both the fill bar
 * and the mask's custom range at it. OnHitEvent fires the vertical rocket effect once the logic
 * has no lives left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BlockBlastTwo
{
	public class RocketshipUI : PlayObjectBaseUI
	{
		public Sprite[] ColorSprites;
		public SpriteRenderer MainSprite;
		public SpriteRenderer FillBar;
		public SpriteRenderer BackBar;
		public SpriteMask Mask;

		private float maskYSize;
		private float maskYScale;
		private Vector3 barSourcePosition;
		
		public override void Init()
		{
			// SubType is 1-based here, so color 1 uses ColorSprites[0] and
			// CubeMissleFillColors[0].
			Sprite sprite = ColorSprites[((int)objectLogic.SubType) - 1];
			MainSprite.sprite = sprite;
			
			base.Init();
			
			FillBar.color = ReferanceHandler.instance.CubeMissleFillColors[(int)objectLogic.SubType - 1];
			BackBar.color = ReferanceHandler.instance.CubeMissleFillColors[(int)objectLogic.SubType - 1];
			transform.SetParent(Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
			BreakEffect.instance.Cache(MainSprite.sprite);
			gameObject.SetActive(true);

			// Records the mask's full height and Y scale, then collapses it to zero height.
			// barSourcePosition is the anchor every later fill position is computed from.
			maskYSize = Mask.sprite.bounds.size.y;
			maskYScale = Mask.transform.localScale.y;
			Mask.transform.localScale = new Vector3(1, 0, 0);
			barSourcePosition = Mask.transform.localPosition;
			// The fill bar and the mask's front and back ranges share this new layer, and the mask
			// covers sorting orders 0 to 20 on it.
			int maskLayerId = GameHandler.instance.GetNewLayerId();
			FillBar.sortingLayerID = SortingLayerHelper.GetID(maskLayerId);
			Mask.isCustomRangeActive = true;
			Mask.frontSortingLayerID = SortingLayerHelper.GetID(maskLayerId);
			Mask.backSortingLayerID = SortingLayerHelper.GetID(maskLayerId);

			Mask.frontSortingOrder = 20;
			Mask.backSortingOrder = 0;
		}
		public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
		{
			StartCoroutine(OnPlayobjectDestroyedC(incomingObjectLogic, fillPrecent));
		}

		/// <summary>
		/// The flying copy is scaled by the parent canvas's X lossy scale to match tile size inside
		/// that hierarchy.
		/// </summary>
		private IEnumerator OnPlayobjectDestroyedC(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
		{
			bool projectileArrive = false;
			Vector3 curveSpinTo = transform.position;
   
			GameObject effect = Instantiate(ReferanceHandler.instance.CurveSprite);
			effect.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
			effect.transform.localScale = Vector3.one;
			GameObject copy = new GameObject();
			Sprite sprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
			copy.transform.SetParent(effect.transform);
			copy.transform.localScale = GraphicHelper.GetScaleToTileSize(sprite) * transform.GetComponentInParent<Canvas>().transform.lossyScale.x;
			copy.transform.localPosition = Vector3.zero;
			copy.SetActive(true);
			copy.AddComponent<SpriteRenderer>().sprite = sprite;

			copy.GetComponent<SpriteRenderer>().sortingOrder = 4;

			CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
			curveLerp.endScale = 0.5f;
			curveLerp.duration = 0.5f;
			curveLerp.bendMultiplyP = 0.5f;
			curveLerp.bendMultiplyN = 0.5f;
			// The completion callback only sets a local flag, which the coroutine polls every
			// frame, so the bar changes when the copy lands.
			curveLerp.Show(curveSpinTo, true, new Action(() => { projectileArrive = true; }));

			while (!projectileArrive)
			{
				yield return null;
			}
 
			// The mask fraction is (1 - fill) * 0.82 + 0.18, with 0.18 as the minimum. A fill of
			// 0.7 (3 cubes collected) gives 0.3 * 0.82 + 0.18 = 0.426 of maskYScale.
			float startf = 0.18f;
			float endf = 1f;
			float delta = endf - startf;
			// cubesToCollect can go below zero, and the negative fraction it yields is clamped to
			// 0, a full mask.
			fillPrecent = fillPrecent > 1 ? 1 : fillPrecent;
			fillPrecent = fillPrecent < 0 ? 0 : fillPrecent;
			// Offsets the mask from barSourcePosition by -maskYSize / 2 plus half its size times
			// the same fraction; a fraction of 1 gives an offset of 0.
			Mask.transform.localPosition = new Vector3(barSourcePosition.x, barSourcePosition.y + (-maskYSize * 0.5f + (maskYSize * 0.5f) * ((1 - fillPrecent) * delta + startf)), 0);
			Mask.transform.localScale = new Vector3(1, maskYScale * ((1 - fillPrecent) * delta + startf), 0);
			StartCoroutine(OnCantClick(new CounterByReferance()));
		}
		
		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			// Only a hit that leaves no lives launches the effect. It increments the shared
			// counter and passes it to RocketEffect, then hides and destructs this UI.
			if (objectLogic.objectLives == 0)
			{
				counter.counter++;
				GameObject rocketEffect = ReferanceHandler.Get(ReferanceHandler.instance.VerticalRocketEffect);
				rocketEffect.transform.position = transform.position;
				rocketEffect.SetActive(true);
				rocketEffect.GetComponent<RocketEffect>().Counter = counter;
				gameObject.SetActive(false);
				Audio.instance.playSound("BlockBlast-Rocket", 0.05f);
				Destruct(false);
			}
		}

	}
}
