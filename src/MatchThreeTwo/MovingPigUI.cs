/*
 * After sizing itself to one tile, the pig plays random idle clips forever. SwitchTiles runs its
 * hop swap with a neighbour, holding the shared counter for the whole run. It calls the supplied
 * action only after both objects are snapped into place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MatchThreeTwo
{
	/// <summary>
	/// Moving pig ui.
	/// </summary>
	public class MovingPigUI : PlayObjectBaseUI {
		public SpriteRenderer SizeRefSprite;
		Animator mator;
		/// <summary>
		/// Init this instance.
		/// </summary>
		public override void Init () {
			base.Init ();
			// Set the parent of this object to the game board
			this.transform.SetParent (Board.instance.BoardParent, false);
			// Set the local scale so the size of this object will match the size of a normal tile
			this.transform.localScale = GraphicHelper.GetScaleToTileSize (SizeRefSprite.sprite, 1);
			this.gameObject.SetActive (true);
			mator = GetComponentInChildren<Animator> ();
			mator.StopPlayback ();
			// The first idle starts after 0.5 to 7 s; index 0 lets any of idle1 to idle3 play.
			StartCoroutine (IdleAnimationsLoop (Random.Range (0.5f, 7), 0));
		}
		IEnumerator IdleAnimationsLoop (float delay, int lastAnimIndex) {
			yield return new WaitForSeconds (delay);
			int animIndex = lastAnimIndex;
			// Random.Range(1, 4) returns 1, 2 or 3, and rerolling means the same idle never plays
			// twice in a row.
			while (animIndex == lastAnimIndex) {
				animIndex = Random.Range (1, 4);
			}
			string animName = "idle" + animIndex;
			// Stays 0 if no clip has the name, so the wait ends at once.
			float animDuration = 0;
			foreach (AnimationClip clip in mator.runtimeAnimatorController.animationClips) {
				if(clip.name.Equals(animName)) {
					animDuration = clip.length;
					break;
				}
			}
			mator.Play (animName);
			yield return new WaitForSeconds (animDuration);
			mator.StopPlayback ();
			StartCoroutine (IdleAnimationsLoop (Random.Range (5f, 7f), animIndex));
		}

		public IEnumerator SwitchTiles (Tile otherTile, System.Action action, CounterByReferance counter, int iDelay) {
			counter.counter++;
			// Staggers the swaps: index 2 waits 0.4 s.
			yield return new WaitForSeconds(iDelay * 0.2f);
			// Place forword
			SpriteRenderer[] childs = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sprite in childs) {
				sprite.sortingOrder += 4;
			}
			Vector3 myTilePos = objectLogic.CurrentTile.GetPosition ();
			Vector3 otherTilePos = otherTile.GetPosition ();
			// This is the peak of the hop. From (0,0) to (1,0) with tile size 1, it is (0.5, 0.5).
			Vector3 jumpPos = new Vector3 (
				myTilePos.x + (otherTilePos.x - myTilePos.x) * 0.5f, 
				otherTilePos.y + Board.instance.GetWorldTileSize() * 0.5f,
				0);
			Transform otherObject = otherTile.GetMainObject ().GetUI ().transform;
			float startTime = Time.time;
			float normalize = 0;
			float duration = 0.3f;
			while (normalize < 1) {
				// Each half of the hop takes 0.15 s; clamping makes the last frame land exactly on
				// the end point.
				normalize = (Time.time - startTime) / (duration * 0.5f);
				normalize = normalize > 1 ? 1 : normalize;
				transform.position = Vector3.Lerp(myTilePos, jumpPos, normalize);
				yield return null;
			}
			startTime = Time.time;
			normalize = 0;
			while (normalize < 1) {
			normalize = (Time.time - startTime) / (duration * 0.5f);
				normalize = normalize > 1 ? 1 : normalize;
				transform.position = Vector3.Lerp(jumpPos, otherTilePos, normalize);
				// Only in the second half does the other object slide into this pig's old tile.
				otherObject.position = Vector3.Lerp(otherTilePos, myTilePos, normalize);
				yield return null;
			}
			// CurrentTile is read before action runs, so it is still the pig's old tile.
			otherObject.transform.localPosition = GraphicHelper.GetPositionInBoardLocal (
				objectLogic.CurrentTile.GetX (),
				objectLogic.CurrentTile.GetY ());
			transform.transform.localPosition = GraphicHelper.GetPositionInBoardLocal (
				otherTile.GetX (),
				otherTile.GetY ());
			action ();
			counter.counter--;
			foreach (SpriteRenderer sprite in childs) {
				sprite.sortingOrder -= 4;
			}
		}
	}
}
