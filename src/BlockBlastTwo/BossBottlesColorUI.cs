/*
 * Visuals for a 2x2 boss holding bottles. Each hit flings one random bottle off the board, and
 * each normal cube that hits the boss sends its icon flying into it. Bottles are gathered by child
 * name in Init, so their count is independent of the remaining lives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BossBottlesColorUI :PlayObjectBaseUI
	{
		List<GameObject> bottles = new List<GameObject> ();
		public override void Init ()
		{
			base.Init ();

			transform.SetParent (Board.instance.BoardParent, false);
			// Scaled to two tiles so the boss covers a 2x2 block.
			transform.localScale = GraphicHelper.GetScaleToTileSize (GetComponentInChildren<SpriteRenderer>().sprite, 2f);
			BreakEffect.instance.Cache (GetComponentInChildren<SpriteRenderer>().sprite);

			this.gameObject.SetActive (true);

			var children = GetComponentsInChildren<Transform> (true);
			for (var i = 0; i < children.Length; i++) {
				// Any child whose name contains "bottle" becomes a flyable bottle, including
				// inactive children.
				if (children [i].name.Contains ("bottle"))
					bottles.Add (children [i].gameObject);
			}
		}
		public override void Position (Vector3 position) {
			// Shifting by half a tile in x and y centres the sprite on the corner shared by its
			// four tiles.
			var oneHalfTileSize = Board.instance.GetTileSize () * 0.5f;
			transform.localPosition = position + new Vector3 (oneHalfTileSize, oneHalfTileSize, offsetZ);//provide tile to square transform fit
		}
		public override void OnHitEvent (HitTreeData data,CounterByReferance counter)
		{
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
			{
				BreakEffect.instance.transform.position = transform.position;
				BreakEffect.instance.CreateSpinFallDown (GetComponentInChildren<SpriteRenderer>().sprite);
			}
			if (objectLogic.objectLives >= 0)
			{
				CreateHitEffect ();
			}
			base.OnHitEvent (data,counter);
		}
		public void CreateHitEffect(){
			// Once every bottle is gone, further hits show no bottle effect.
			if (bottles.Count == 0)
				return;
			var index = RandomManager.GetRandom (0,bottles.Count);
			var originalBottle = bottles[index];
			// Removing the bottle from the list means each one is flung at most once.
			bottles.RemoveAt (index);
			var clone = GameObject.Instantiate (ReferanceHandler.instance.CurveSprite);
			var originalScale = originalBottle.transform.lossyScale;
			originalBottle.transform.SetParent (clone.transform);
			originalBottle.transform.localPosition = Vector3.zero;
			originalBottle.transform.localScale = originalScale;
			var spriteRend = originalBottle.GetComponent<SpriteRenderer> ();
			// Raised so the falling bottle draws over the boss.
			spriteRend.sortingOrder += 10;
			Audio.instance.playSound ("BlockBlast2-bottlehit",0.05f);
			clone.transform.position = transform.position;
			clone.transform.localScale = Vector3.one;
			var directionMagnitude = 4f;
			var movePosition = transform.position;
			movePosition.y = -10;
			movePosition.x += directionMagnitude * UnityEngine.Random.Range (0,1.01f) - directionMagnitude*0.5f;
			clone.GetComponent<CurveLerp> ().Show (movePosition);
		}
		public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic){
			if (incomingObjectLogic == null || incomingObjectLogic.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
				return;

			var objectiveMovePosition = transform.position;
			var clone = GameObject.Instantiate (ReferanceHandler.instance.CurveSprite);
			clone.transform.position = incomingObjectLogic.CurrentTile.GetPosition ();
			clone.transform.localScale = Vector3.one;

			var iconClone = new GameObject ();
			// Subtypes are 1-based: subtype 1 uses Items[0].
			var cubeSprite = ReferanceHandler.instance.Items [(int)incomingObjectLogic.SubType - 1];
			iconClone.transform.SetParent (clone.transform);
			// Multiplying by the canvas x scale turns the tile-sized scale into this world space.
			iconClone.transform.localScale = GraphicHelper.GetScaleToTileSize (cubeSprite,1f) * transform.GetComponentInParent<Canvas> ().transform.lossyScale.x;
			iconClone.transform.localPosition = Vector3.zero;
			iconClone.SetActive (true);
			iconClone.AddComponent<SpriteRenderer> ().sprite = cubeSprite;
			iconClone.GetComponent<SpriteRenderer> ().sortingOrder = 4;

			var controller = clone.GetComponent<CurveLerp> ();
			// The icon shrinks to half size and reaches the boss in 0.5 s, with both bend
			// multipliers set to 0.5.
			controller.endScale = 0.5f;
			controller.duration = 0.5f;
			controller.bendMultiplyP = 0.5f;
			controller.bendMultiplyN = 0.5f;
			controller.Show (objectiveMovePosition);
		}
	}
}
