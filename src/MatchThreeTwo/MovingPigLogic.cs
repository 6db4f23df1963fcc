/*
 * After each fall-down pass, every pig swaps places with a random adjacent fallable object. All
 * pigs share one static list and one static handler, which is registered by whichever pig is
 * created while staticEventManaged is false. The UI animates the swap before the two objects'
 * tiles are exchanged, and only boosts can hit a pig.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
	/// <summary>
	/// Moving pig logic.
	/// </summary>
	public class MovingPigLogic : PlayObjectBaseLogic {
		MovingPigUI uiObject;
		static List<MovingPigLogic> movingPigs = new List<MovingPigLogic>();
		public static bool staticEventManaged = false;

		public override void OnCreate () {
			base.OnCreate ();
			if(!staticEventManaged) {
				staticEventManaged = true;
				movingPigs.Clear();
				// This one handler, registered under the first pig's key, serves every pig in
				// movingPigs.
				GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
			}
			movingPigs.Add (this);
		}
		static Func<CounterByReferance, bool, List<Tile>, bool> atb;
		static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles) {
			if (ignoreCreationAndMove) {
				return false;
			}
			// Counts the pigs that actually move: the first mover gets 0, and the UI delays each
			// swap by 0.2 s per index.
			int swapIndex = -1;
			// Gives a fresh mark: a tile stamped with it is already claimed this pass, so two pigs
			// never take the same neighbour.
			Tile.SearchIndex++;
            // First, move each object by itself
			for (int i = 0; i < movingPigs.Count; i++) {
				MovingPigLogic current = movingPigs [i];

                // Find all good tiles
				List<Tile> validTiles = new List<Tile>();
				foreach (Tile neighbor in current.CurrentTile.Neighbors) {
					if (neighbor.GetMainObject () != null) {
						if (neighbor.GetMainObject ().GetIsFallDown () &&
							neighbor.GetMainObject ().MainType != PlayObjectBaseLogic.PlayObjectType.TOY &&
							neighbor.RecursiveSearchCounter != Tile.SearchIndex &&
							neighbor.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.MOVING_PIG) {
								validTiles.Add (neighbor);
						}
					}
				}

				if (validTiles.Count == 0) {
					continue;
				}
				swapIndex ++;
				Tile rtile = validTiles [RandomManager.GetRandom (0, validTiles.Count)];
				rtile.RecursiveSearchCounter = Tile.SearchIndex;

				// Create an action so the object will lerp together, and only later update the tiles
				Action action = delegate {
					PlayObjectBaseLogic rlogic = rtile.GetMainObject ();
					rlogic.SetTile(current.CurrentTile);
					current.SetTile(rtile);
				};
				// Call the current ui object
				if (current.uiObject != null) {
					current.uiObject.StartCoroutine(current.uiObject.SwitchTiles(rtile, action, counter, swapIndex));
				} else {
					action.Invoke();
				}
			}
			// Returns true whenever the pass was not ignored, even if no pig moved.
			return true;
		}
		protected override void OnDestroy (bool disableEvents) {
			movingPigs.Remove (this);
			base.OnDestroy (disableEvents);
		}

		public override CanBeHitTypes GetCanBeHitType () {
			return CanBeHitTypes.BOOST;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI () {
			uiObject = ((GameObject)MonoBehaviour.Instantiate (PrefabsReferance.instance.MovingPig)).GetComponent<MovingPigUI>();
			return uiObject;
		}

		public override void OnHit (HitTreeData hitter, CounterByReferance counter, bool ignoreCreation) {
			// GetCanBeHitType always returns BOOST here, so only the third check can reject. A hit
			// whose parent object is neither a boost nor hit as a boost is dropped; a hit with no
			// parent passes.
			CanBeHitTypes hitType = GetCanBeHitType ();
			if (hitType == CanBeHitTypes.NON) {
				return;
			}
			if (hitType == CanBeHitTypes.SAME_COLOR && hitter.hitData.playObject.SubType != SubType) {
				return;
			}
			// Only boosts may hit this object
			if (hitType == CanBeHitTypes.BOOST && hitter.parent != null && hitter.parent.hitData != null &&
				!hitter.parent.hitData.playObject.GetIsBoost () && !hitter.parent.hitData.playObject.GetIsHitAsBoost ()) {
				return;
			}
			base.OnHit (hitter, counter, ignoreCreation);
		}
	}
}
