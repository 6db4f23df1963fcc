using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MatchThreeTwo
{
	/// <summary>
	/// Missle item ui.
	/// </summary>
	public class MissleUI : PlayObjectBaseUI {
		public SpriteRenderer FrontSprite, MainSprite, MainSpriteAddative;
		public SpriteMask Mask;
		bool disableEffect = false;

		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init () {
			base.Init ();
			objectLogic.OnShowCreationEffectEvent += delegate(CounterByReferance counter) {
				StartCoroutine(OnShowCreationEffectEventC(counter));
			};
			objectLogic.OnMoveToCenterEvent += delegate(Vector3 center, CounterByReferance counter, bool userSwipe) {
				StartCoroutine(OnMoveToCenterEventC(center, counter, userSwipe));
			};
			SetGraphic ();

			// Set the parent of this object to the game board
			this.transform.SetParent (Board.instance.BoardParent, false);
			// Set the local scale so the size of this object will match the size of a normal tile
			this.transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite, 1);
			this.gameObject.SetActive (true);

		}
		/// <summary>
		/// Sets the graphic.
		/// </summary>
		public override void SetGraphic () {
			MainSprite.sprite = ReferanceHandler.instance.Items [(int)objectLogic.SubType - 1];
			Mask.sprite = MainSprite.sprite;
			MainSpriteAddative.sprite = MainSprite.sprite;
			FrontSprite.sprite = (objectLogic.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ? ReferanceHandler.instance.HorizontalItemSymble : ReferanceHandler.instance.VeticalItemSymble);
		}
		/// <summary>
		/// Called on user select or unselect this object.
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		public override void OnSwitch (bool flag) {
			int order = flag ? 5 : -5;
			MainSprite.sortingOrder += order;
			MainSpriteAddative.sortingOrder += order;
			FrontSprite.sortingOrder += order;
		}
		/// <summary>
		/// Raises the color destroy touch event.
		/// </summary>
		public override void OnColorDestroyTouch () {
			MainSpriteAddative.gameObject.SetActive (true);
			StartCoroutine (OnColorDestroyTouchC ());
		}

		IEnumerator OnColorDestroyTouchC () {
			float startTime = Time.time;
			float normalize = 0;
			while (normalize < 1) {
				normalize = (Time.time - startTime) / 0.1f;
				MainSpriteAddative.color = Color.Lerp (new Color (1, 1, 1, 0),new Color (1, 1, 1, 1), normalize);
				yield return null;
			}
		}

		/// <summary>
		/// Raises the destroy event disable efect event.
		/// </summary>
		/// <param name="force">If set to <c>true</c> force.</param>
		/// <param name="disableEvents">If set to <c>true</c> disable events.</param>
		public override void OnDestroySelfDisableEffect (bool force, bool disableEvents) {
			disableEffect = true;
			base.OnDestroySelfDisableEffect (force, disableEvents);
		}
		/// <summary>
		/// Raises the hit event.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="counter">Counter.</param>
		public override void OnHitEvent (HitTreeData data, CounterByReferance counter) {
			if (disableEffect) {
				base.OnHitEvent (data, counter);
				return;
			}
			if (objectLogic.objectLives != 0) {
				return;
			}
			StartCoroutine(DestroyEffectC(data,counter));
		}
		IEnumerator DestroyEffectC (HitTreeData data, CounterByReferance counter) {
			counter.counter++;
			OnSwitch (true);
			Audio.instance.playSound ("Match3_stripes");
			MainSpriteAddative.gameObject.SetActive (true);
			Vector3 scalestart = transform.localScale;
			Vector3 scaleend = transform.localScale * 1.5f;
			float startTime = Time.time;
			float normalize = 0;
			while (normalize < 1) {
				normalize = (Time.time - startTime) / 0.05f;
				transform.localScale = Vector3.Lerp (scalestart, scaleend, normalize);
				MainSpriteAddative.color = Color.Lerp (new Color (1, 1, 1, 0), new Color (1, 1, 1, 0.6f), normalize * 2);
				yield return null;
			}
            // Play effect
            ExplodeEffect explodeEffect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect> ();
			explodeEffect.gameObject.SetActive (true);
			explodeEffect.transform.position = transform.position;
			explodeEffect.transform.localScale = transform.lossyScale;
			explodeEffect.ShowEffect (MainSprite.sprite);
			counter.counter--;
			// Decive wich item to use
            GameObject effectToUse = ReferanceHandler.Get(ReferanceHandler.instance.RocketEffect);
			Color colorA = Color.yellow;
			if (objectLogic.SubType == PlayObjectBaseLogic.PlayObjectColor.A) {
				colorA = Color.yellow; }
			if (objectLogic.SubType == PlayObjectBaseLogic.PlayObjectColor.B) {
				colorA = Color.red; }
			if (objectLogic.SubType == PlayObjectBaseLogic.PlayObjectColor.C) {
				colorA = Color.blue; }
			if (objectLogic.SubType == PlayObjectBaseLogic.PlayObjectColor.D) {
				colorA = Color.green; }
			if (objectLogic.SubType == PlayObjectBaseLogic.PlayObjectColor.E) {
				colorA = new Color(0.5f,0,1,1);	}
			if (objectLogic.SubType == PlayObjectBaseLogic.PlayObjectColor.F) {
				colorA = new Color(1,0.5f,0,1); }
			Color colorB =  Color.white;
			effectToUse.GetComponent<StripesEffect> ().RunEffect (transform.position, objectLogic.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL, counter,colorA, colorB);
			gameObject.SetActive (false);
            // destruct after destroying missle
			Destruct (false);
		}
		IEnumerator OnShowCreationEffectEventC (CounterByReferance counter) {
			counter.counter++;

			MainSprite.sortingOrder += 10;
			FrontSprite.sortingOrder += 10;
			yield return new WaitForSeconds (creationEffectDuration);
			FrontSprite.sortingOrder -= 10;
			MainSprite.sortingOrder -= 10;
			counter.counter--;
		}
	}
}
