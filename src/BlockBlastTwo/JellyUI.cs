/*
 * Jelly visuals. Init places it at tile scale and starts an endless idle loop on the character
 * animator. Shake switches the common animator between a shake state and empty. CreateFrom slides
 * a newly spread jelly in from its source tile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class JellyUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		public Animator CommonMator;
		public Animator CharacterMator;

		public override void Init()
		{
			base.Init();

			transform.SetParent (Board.instance.BoardParent, false);

			transform.localScale = GraphicHelper.GetScaleToTileSize (MainSprite.sprite);

			gameObject.SetActive(true);

			StartCoroutine (IdleAnimationsLoop (UnityEngine.Random.Range (0.1f, 0.5f), 0));
		}

		public void Shake(bool shake)
		{
			CommonMator.Play (shake ? "Shake3" : "empty");
		}

		IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
		{
			yield return new WaitForSeconds (delay);

			int animIndex = lastAnimIndex;

			// Draw from 1 to 3 until the index differs from the last one, so no idle clip plays
			// twice in a row; the first call passes 0, so any index is accepted.
			while (animIndex == lastAnimIndex) {

				animIndex = UnityEngine.Random.Range (1, 4);
			}

			string animName = "idle" + animIndex;

			float animDuration = 0f;

			foreach (AnimationClip clips in CharacterMator.runtimeAnimatorController.animationClips) {
				if (clips.name.Equals(animName)) {
					animDuration = clips.length;
					break;
				}
			}
			
			CharacterMator.Play (animName);

			// The wait uses the matching clip's length; if no clip matches the name, the wait is
			// zero.
			yield return new WaitForSeconds (animDuration);

			CharacterMator.StopPlayback ();

			StartCoroutine (IdleAnimationsLoop (UnityEngine.Random.Range (3f, 7f), animIndex));
		}

		public IEnumerator CreateFrom(Tile tile, CounterByReferance counter)
		{
			// The counter stays raised for the 0.1-second slide and is lowered once the final
			// position is set.
			counter.counter++;

			float startTime = Time.time;

			float normalize = 0f;

			Vector3 endPos = GraphicHelper.GetPositionInBoardWorld (objectLogic.CurrentTile.GetX (), objectLogic.CurrentTile.GetY ());

			Audio.instance.playSound ("BlockBlast2-slicefruit", 0.05f);

			while (normalize < 1f) {
				
				normalize = (Time.time - startTime) / 0.1f;

				transform.position = Vector3.Lerp (tile.GetPosition (), endPos, normalize);

				yield return null;
			}

			transform.position = endPos;

			counter.counter--;
		}

		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			Audio.instance.playSound ("BlockBlast2-slicefruit", 0.05f);

			base.OnHitEvent (data, counter);
		}
	}
}
