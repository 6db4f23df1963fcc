/*
 * Visuals for the bomb. On its final hit it swells and lifts its top bar over 0.25 s, then plays
 * the shockwave, explosion and sound and destroys its view. Shared counters are raised while these
 * animations run and lowered when they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BombUI : PlayObjectBaseUI
	{
		public SpriteRenderer SizeRef;
		bool disableEffect = false;
		public Transform TNTTopBar;
		public override void Init ()
		{
			base.Init ();

			objectLogic.OnShowCreationEffectEvent += counter => StartCoroutine (OnShowCreationEffectEventC(counter));
			objectLogic.OnMoveToCenterEvent += (center,counter) => StartCoroutine (OnMoveToCenterEventC(center,counter));

			transform.SetParent (Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize (SizeRef.sprite, 1f);

			this.gameObject.SetActive (true);
		}
		public override void OnDestroySelfDisableEffect (bool force, bool disableEvents)
		{
			// Set before base handling, so a later hit event skips the explosion animation and
			// goes straight to base processing.
			disableEffect = true;
			base.OnDestroySelfDisableEffect (force, disableEvents);
		}

		public override void OnHitEvent (HitTreeData data,CounterByReferance counter){
			if (disableEffect) {
				base.OnHitEvent (data, counter);
				return;
			}
			if (objectLogic.objectLives == 0){
				// Held until the animation ends; TopBarAnimC lowers it just before onFinish runs.
				counter.counter++;
				Action onFinish = () => {
						ShockWaveCamera.instance.RunEffect (transform.position);
						var clone = ReferanceHandler.Get (ReferanceHandler.instance.expSmall);
						clone.transform.position = transform.position;
						clone.SetActive (true);
						Audio.instance.playSound ("BlockBlast-Bomb",0.05f);
						Destruct (false);
					};
				StartCoroutine (TopBarAnimC (counter,onFinish));
			}
		}
		IEnumerator TopBarAnimC(CounterByReferance counter,Action onFinish){
			var rends = GetComponentsInChildren<SpriteRenderer> (true);
			foreach (var rend in rends) {
				// Raised by 110 so the growing bomb draws above neighbouring objects.
				rend.sortingOrder += 110;
			}
			var bigScale = transform.localScale * 2;
			var midScale = transform.localScale * 1.5f;
			// The peak is 2x wide and 2.6x tall compared with the start scale, and the bomb then
			// settles at 1.5x.
			bigScale.y *= 1.3f;
			var startTime = Time.time;
			var normalize = 0f;
			while(normalize < 1) {
				normalize = (Time.time - startTime)/0.25f;
				if (normalize < 0.5f) {
					// Lerping from the current value each frame makes the motion ease out. The
					// first half uses t = 2n and the second half uses 2n - 1.
					transform.localScale = Vector3.Lerp (transform.localScale, bigScale, normalize * 2);
					TNTTopBar.localPosition = Vector3.Lerp (TNTTopBar.localPosition, new Vector3 (0, 1.6f, 0), normalize * 2);
				} else {
					TNTTopBar.localPosition = Vector3.Lerp (TNTTopBar.localPosition, new Vector3 (0, 1.04f, 0), normalize * 2 -1);
					transform.localScale = Vector3.Lerp (transform.localScale, midScale, normalize * 2 -1);
				}
				yield return null;
			}
			counter.counter--;
			onFinish ();
		}
		IEnumerator OnShowCreationEffectEventC(CounterByReferance counter){
			counter.counter++;
			var sortingOrder = SizeRef.sortingOrder;
			// The sort order is held at 4 for the creation effect's duration, then restored.
			SizeRef.sortingOrder = 4;
			yield return new WaitForSeconds (creationEffectDuration);
			SizeRef.sortingOrder = sortingOrder;
			counter.counter--;
		}
	}
}
