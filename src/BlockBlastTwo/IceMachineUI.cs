/*
 * Presents an ice machine on the board. Init parents it to the board at tile scale and takes the
 * child Animator. OnHit picks an animator state from the hit count. CreateIce is a coroutine that
 * shakes, waits 0.6 seconds, then launches one curved projectile sprite toward each given tile.
 * The shared counter stays raised from the start of CreateIce until the last projectile lands, or
 * is lowered at once when there are no tiles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class IceMachineUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		private Animator mator;
		public Sprite ProjectileSprite;

		public override void Init()
		{
			base.Init();

			transform.SetParent (Board.instance.BoardParent, false);

			transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite);

			gameObject.SetActive(true);

			// Init must run before OnHit or CreateIce, since both play states on this Animator.
			mator = GetComponentInChildren<Animator> ();
		}

		public void OnHit(int hitCount)
		{
			if (hitCount == 0) {
				mator.Play ("empty");
			}

			if (hitCount == 1) {
				mator.Play ("Shake1");
			}

			if (hitCount == 2) {
				mator.Play ("Shake2");
			}

			if (hitCount == 3) {
				mator.Play ("Shake2");
			}
		}

		public IEnumerator CreateIce(CounterByReferance counter, List<Tile> aroundTiles, Action action)
		{
			counter.counter++;

			mator.Play ("Shake3");

			yield return new WaitForSeconds (0.6f);

			Audio.instance.playSound ("BlockBlast2-icehit", 0.05f);

			if (aroundTiles.Count == 0) {
				counter.counter--;
			}

			for (int n = 0; n < aroundTiles.Count; n++)
			{
				GameObject sprite = Instantiate (ReferanceHandler.instance.CurveSprite);
				GameObject scaler = new GameObject ();

				scaler.transform.SetParent (sprite.transform);
				scaler.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld (ProjectileSprite);
				scaler.transform.localPosition = Vector3.zero;
				scaler.SetActive (true);

				scaler.AddComponent<SpriteRenderer> ().sprite = ProjectileSprite;
				scaler.GetComponent<SpriteRenderer> ().sortingOrder = 3;

				sprite.transform.position = transform.position;
				sprite.transform.localScale = Vector3.one;

				CurveLerp lerp = sprite.GetComponent<CurveLerp> ();

				lerp.bendMultiplyP = 0.5f;
				lerp.bendMultiplyN = -1f;
				lerp.duration = 0.6f;
				lerp.startScale = 0.4f;
				lerp.endScale = 1f;

				// Copy n so each closure keeps its own index. Only the projectile with index Count
				// - 1 finishes the effect: with 3 tiles only i == 2 resets the animator, lowers
				// the counter and invokes the action.
				int i = n;

				lerp.Show (aroundTiles [n].GetPosition (), true, () => {
					if(i == aroundTiles.Count - 1)
					{
						mator.Play ("empty");
						counter.counter--;	
						action();
						Audio.instance.playSound ("BlockBlast2-icehit", 0.05f);
					}
				});

				sprite.SetActive (true);
			}
		}
	}
}
