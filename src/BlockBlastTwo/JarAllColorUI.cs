/*
 * Draws a layered jar. Each hit with lives left hides layers down to the remaining lives, plays
 * two sounds and throws ten random break sprites downward. The final hit spawns the spin-fall
 * break effect instead of hiding layers. Burst objects come from a static pool keyed by sprite and
 * shared by all instances. internalGet returns an inactive pooled object or null, and on null the
 * caller builds a new one and registers it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class JarAllColorUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		public GameObject[] CubesLayers;
		public Sprite[] SpriteEffectBreak;

		public override void Init()
		{
			base.Init();

			transform.SetParent (Board.instance.BoardParent, false);

			transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite);

			BreakEffect.instance.Cache (MainSprite.sprite);

			gameObject.SetActive(true);
		}

		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect) {
				BreakEffect.instance.transform.position = transform.position;

				BreakEffect.instance.CreateSpinFallDown (GetComponentInChildren<SpriteRenderer> ().sprite);
			} else if (objectLogic.objectLives > 0) {
				
				// Hide layers from the top down to the remaining lives: with 3 layers and 1 life,
				// indexes 2 and 1 are hidden and index 0 stays.
				for (int n = CubesLayers.Length - 1; n >= objectLogic.objectLives; n--) {
					CubesLayers [n].SetActive (false);
				}

				StartCoroutine (OnCantClick (counter));
			}

			CreateHitEffect ();

			base.OnHitEvent (data, counter);
		}

		public void CreateHitEffect()
		{
			Audio.instance.playSound ("BlockBlast2-glasshit", 0.05f);

			Audio.instance.playSound ("BlockBlast2-jarfallitems", 0.05f);

			Vector3 scale = (CubesLayers [0].GetComponentInChildren<SpriteRenderer> ()).transform.lossyScale;

			for (int n = 0; n < 10; n++) {

				Sprite sprite = SpriteEffectBreak [UnityEngine.Random.Range (0, SpriteEffectBreak.Length)];

				GameObject burstSprite = internalGet (sprite);

				if (burstSprite == null) {
					burstSprite = Instantiate (ReferanceHandler.instance.CurveSprite);

					GameObject scaler = new GameObject ();

					scaler.transform.SetParent (burstSprite.transform);
					scaler.transform.localScale = scale;
					scaler.transform.localPosition = Vector3.zero;
					scaler.SetActive (true);

					scaler.AddComponent<SpriteRenderer> ().sprite = sprite;
					scaler.GetComponent<SpriteRenderer> ().sortingOrder = 3;

					// internalGet has already created this sprite's list, so the key is always
					// present here.
					Pool [sprite].Add (burstSprite);
				}

				burstSprite.transform.position = transform.position;
				burstSprite.transform.localScale = Vector3.one;

				float width = 4f;

				Vector3 endPos = transform.position;

				endPos.y = -10f;

				// The ten bursts land evenly across a 4-unit band centred on the jar: n = 0 at x -
				// 2, n = 9 at x + 2, n = 3 at about x - 0.67.
				endPos.x += width * ((float)n / 9f) - width * 0.5f;

				burstSprite.GetComponent<CurveLerp> ().Show (endPos, false, null);
			}
		}

		static Dictionary<Sprite, List<GameObject>> Pool = new Dictionary<Sprite, List<GameObject>>();

		private static GameObject internalGet(Sprite sprite)
		{
			if (Pool.ContainsKey (sprite) == false)
				Pool.Add (sprite, new List<GameObject> ());

			// Walk backwards, dropping entries whose objects were destroyed, and return the first
			// inactive object found from the end.
			for (int n = Pool [sprite].Count - 1; n >= 0; n--) {
				if (Pool [sprite] [n] != null) {

					if (Pool [sprite] [n].activeSelf == false) {

						return Pool [sprite] [n];

					}

				} else {

					Pool [sprite].Remove (Pool [sprite] [n]);
				}
			}

			return null;
		}
	}
}
