/*
 * Visuals for the bomb crate. Each hit peels off one front layer, which flies away on a curve;
 * next the crate swaps to a broken sprite, and the last hit plays the bomb sound.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class BombCrateUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		public GameObject[] FrontLayers;
		public Sprite BrokenSprite;
		public override void Init ()
		{
			base.Init ();

			transform.SetParent( Board.instance.BoardParent,false);
			transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite,1);

			this.gameObject.SetActive (true);
		}
		public void ShowExplosion(){
			BreakEffect.instance.transform.position = transform.position;
			BreakEffect.instance.CreateSpinFallDown (MainSprite.sprite);
			var clone = ReferanceHandler.Get (ReferanceHandler.instance.expSmall);
			clone.transform.position = transform.position;
			clone.SetActive (true);
			Audio.instance.playSound ("BlockBlast-Bomb",0.05f);
		}
		public override void OnHitEvent (HitTreeData data,CounterByReferance counter)
		{
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
			{
				Audio.instance.playSound ("BlockBlast-Bomb",0.05f);
			}
			else if (objectLogic.objectLives >= 2)
			{
				// Lives count down from 5. Hits that leave 4, 3 and 2 lives pick layers 2, 1 and
				// 0.
				var frontLayerSprite = FrontLayers [objectLogic.objectLives - 2];
				// The world scale is read before reparenting, so the detached layer keeps its size
				// under the unscaled curve object.
				var originalScale = frontLayerSprite.transform.lossyScale;
				var clone = GameObject.Instantiate (ReferanceHandler.instance.CurveSprite);
				clone.transform.position = frontLayerSprite.transform.position;
				clone.transform.localScale = Vector3.one;
				frontLayerSprite.transform.SetParent (clone.transform);
				frontLayerSprite.transform.localScale = originalScale;
				frontLayerSprite.transform.localPosition = Vector3.zero;
				frontLayerSprite.SetActive (true);

				var directionMagnitude = 4f;
				var movePosition = transform.position;
				movePosition.y = -10;
				// This adds a random horizontal offset from -2 to about 2.04 around the crate,
				// with the target fixed at y = -10.
				movePosition.x += directionMagnitude * UnityEngine.Random.Range (0,1.01f) - directionMagnitude*0.5f;
				clone.GetComponent<CurveLerp> ().Show (movePosition,true,null);
				StartCoroutine (OnCantClick (counter));
				Audio.instance.playSound ("BlockBlast2-egghit",0.05f);
			}
			else if (objectLogic.objectLives == 1)
			{
				// With one life left, the full sprite breaks apart and is replaced by the broken
				// sprite.
				BreakEffect.instance.transform.position = transform.position;
				BreakEffect.instance.CreateSpinFallDown (MainSprite.sprite);
				MainSprite.sprite = BrokenSprite;
				StartCoroutine (OnCantClick (counter));
				Audio.instance.playSound ("BlockBlast2-egghit",0.05f);
			}
			base.OnHitEvent (data,counter);
		}
	}
}
