/*
 * Animates a bird that hops out of the heart house and then flies on a curve to the objective
 * counter. It rises for 0.15 s, settles for 0.05 s and pauses 0.3 s. Then a CurveLerp carries it
 * to the objective, scaling it to the objective's width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BirdHeartHouseUI :PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		public GameObject birdPrefab;
		public override void Init ()
		{
			base.Init ();

			transform.SetParent (Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite, 1f);

			this.gameObject.SetActive (true);
		}
		/// <summary>
		/// This is static, so all houses share one throttle. The sparkle at the objective plays at
		/// most once per half second across every bird.
		/// </summary>
		static float lastObjectiveSparkleEffectTime;
		public IEnumerator CreateBird(Vector3 objectivePosition){
			var clone = GameObject.Instantiate (birdPrefab);
			clone.transform.SetParent (birdPrefab.transform.parent);
			clone.transform.localScale = birdPrefab.transform.localScale;
			clone.SetActive (true);

			// With a tile size of 1, the bird starts 0.5 above the house centre, peaks at 2.0 and
			// settles at 1.5.
			var startPosition = transform.position + new Vector3 (0,Board.instance.GetWorldTileSize()*0.5f,0);
			var midPosition = startPosition + new Vector3 (0,Board.instance.GetWorldTileSize()*1.5f,0);
			var endPosition = startPosition + new Vector3 (0,Board.instance.GetWorldTileSize()*1f,0);
			var durationA = 0.15f;
			var durationB = 0.05f;
			var startTime = Time.time;
			var normalize = 0f;
			while (normalize < 1) {
				normalize = (Time.time - startTime)/durationA;
				// Clamping makes the last frame land exactly on the target before the loop ends.
				normalize = normalize > 1 ? 1 : normalize;
				clone.transform.position = Vector3.Lerp (startPosition,midPosition,normalize);
				yield return null;
			}
			startTime = Time.time;
			normalize = 0f;
			while (normalize < 1) {
				normalize = (Time.time - startTime)/durationB;
				normalize = normalize > 1 ? 1 : normalize;
				clone.transform.position = Vector3.Lerp (midPosition,endPosition,normalize);
				yield return null;
			}
			yield return new WaitForSeconds (0.3f);
			var activateCurveSpin = Vector3.Distance(objectivePosition,Vector3.zero) > 0.01f;//sometimes objective ui not initialized yet :s
			if (!activateCurveSpin) {
				// Without a usable target position, the bird is simply removed.
				GameObject.Destroy (clone);
			} else {
				var birdCurveSprite = GameObject.Instantiate (ReferanceHandler.instance.CurveSprite);
				birdCurveSprite.transform.position = clone.transform.position;
				birdCurveSprite.transform.localScale = Vector3.one;
				clone.transform.SetParent (birdCurveSprite.transform);
				clone.transform.localPosition = Vector3.zero;
				// The prefab's world scale keeps the bird's on-screen size now that it sits under
				// an unscaled curve object.
				clone.transform.localScale = birdPrefab.transform.lossyScale;
				clone.SetActive (true);

				var objectiveWith = LevelObjectives.instance.GetObjectiveWidth (objectLogic);
				var birdWidth = birdCurveSprite.GetComponentInChildren<SpriteRenderer> (true).bounds.size.x;
				var curveController = birdCurveSprite.GetComponent<CurveLerp> ();
				// For an objective 1.2 wide and a bird 0.6 wide, the bird ends its flight at scale
				// 2, matching the objective icon.
				curveController.endScale = objectiveWith / birdWidth;
				curveController.startScale = 1;
				curveController.rotationSpeed = 0;
				Action toObjectiveEffectAction = () => {
					if(Time.time - lastObjectiveSparkleEffectTime < 0.5f)
						return;
					var effectBoostCrate = ReferanceHandler.Get (ReferanceHandler.instance.EndGameBoostCreationEffect);
					effectBoostCrate.transform.position = objectivePosition;
					effectBoostCrate.SetActive (true);
					lastObjectiveSparkleEffectTime = Time.time;
				};
				curveController.Show (objectivePosition, true, toObjectiveEffectAction);
			}

		}
	}
}
