/*
 * Jelly balls spread across the board after each move. Every jelly adds itself to a shared list
 * when the grid is built. A single static handler on the move-finish event then picks one jelly at
 * random and grows a new jelly onto a neighbouring tile that holds a lone normal bubble. A shared
 * static flag, set when any jelly is hit, makes that handler skip spreading once. JellyUI plays
 * the shake, creation and slide animation and keeps the shared counter raised until the new jelly
 * is placed and registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BlockBlastTwo;
using UnityEngine;

namespace BubbleShooter
{
	public class JellyLogic : BallBaseLogic
	{
		private JellyUI uiObject;

		public static bool staticEventManaged;

		/// <summary>
		/// Shared by all jellies rather than kept per instance: one hit on any jelly suppresses the
		/// next spread for the whole board, and the next move-finish clears it.
		/// </summary>
		private static bool hitted;

		public static List<JellyLogic> logics = new List<JellyLogic>();

		public override int GetHitPriority()
		{
			return 1;
		}

		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}

		public override bool GetExplodeOnHit()
		{
			return true;
		}

		public override BallBaseUI CreatePlayObjectUI()
		{
			GameObject mainObject = UnityEngine.Object.Instantiate(PrefabReferance.instance.JELLY);
			return uiObject = mainObject.GetComponent<JellyUI>();
		}

		public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
		{
			hitted = true;
			base.OnHit(hitter, counter);
		}

		public override void OnFall(CounterByReferance counter, int lowestY)
		{
			// Leaving the list on a fall keeps a dropped jelly from being picked to spread.
			if (logics.Contains(this))
			{
				logics.Remove(this);
			}
			base.OnFall(counter, lowestY);
		}

		protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
		{
			if (logics.Contains(this))
			{
				logics.Remove(this);
			}
			base.OnDestroy(disableEvents, counter);
		}

		public override void OnCreate()
		{
			base.OnCreate();
			// Creating a jelly also clears the shared flag, so a hit recorded before the creation
			// no longer suppresses the following spread.
			hitted = false;
		}

		static void OnMoveFinishEvent(CounterByReferance counter)
		{
			if (hitted)
			{
				hitted = false;
				return;
			}
			List<JellyLogic> validJellys = new List<JellyLogic>();
			// Narrows the visible tiles to those holding at least one jelly, so jellies on tiles
			// that are not visible are never chosen.
			List<Tile> critics = new List<Tile>(GameGrid.instance.GetVisableTiles());
			
			for (int i = critics.Count - 1; i >= 0; i--)
			{
				bool jellyFound = false;
				for (int j = 0; j < critics[i].BallsInTile.Count; j++)
				{
					if (critics[i].BallsInTile[j].MainType == BallObjectType.JELLY)
					{
						jellyFound = true;
						break;
					}
				}

				if (!jellyFound)
				{
					 critics.RemoveAt(i);
				}
			}
			
			if (critics.Count == 0 || logics.Count == 0)
			{
				return;
			}

			for (int i = 0; i <logics.Count; i++)
			{
				JellyLogic currentJelly = logics[i];
				// A jelly is a candidate only when it sits on one of those tiles and at least one
				// neighbour holds exactly one ball, a normal bubble.
				if (!critics.Contains(currentJelly.CurrentTile))
				{
					continue;
				}

				List<Tile> ntiles = new List<Tile>(currentJelly.CurrentTile.Neighbors);
				for (int j = ntiles.Count - 1; j >= 0; j--)
				{
					if (ntiles[j].BallsInTile.Count != 1 ||
					    ntiles[j].GetMainBall() == null ||
					    ntiles[j].GetMainBall().MainType != BallObjectType.NORMAL_BUBBLE)
					{
						ntiles.RemoveAt(j);
					}
				}

				if (ntiles.Count == 0)
				{
					continue;
				}
				
				validJellys.Add(currentJelly);
			}

			if (validJellys.Count == 0)
			{
				return;
			}
			// Example: with three candidate jellies, Range(0, 3) returns 0, 1 or 2.
			int jellyIndex = UnityEngine.Random.Range(0, validJellys.Count);

			JellyLogic jellyInstance = validJellys[jellyIndex];
			List<Tile> ntiles2 = new List<Tile>(jellyInstance.CurrentTile.Neighbors);
			for (int j = ntiles2.Count - 1; j >= 0; j--)
			{
				if (ntiles2[j].BallsInTile.Count != 1 ||
				    ntiles2[j].GetMainBall() == null ||
				    ntiles2[j].GetMainBall().MainType != BallObjectType.NORMAL_BUBBLE)
				{
					ntiles2.RemoveAt(j);
				}
			}
			// The neighbour filter is repeated for the chosen jelly. It passed the same test
			// earlier in this call, so this list has at least one tile.
			Tile rTile = ntiles2[RandomManager.GetRandom(0, ntiles2.Count)];
			jellyInstance.uiObject.StartCoroutine(jellyInstance.uiObject.Spread(rTile, counter));
		}

		public override void AfterGridCreated()
		{
			// Subscribes the static handler once, however many jellies are created, and empties
			// the list left over from before on that first registration.
			if (!staticEventManaged)
			{
				staticEventManaged = true;
				logics.Clear();
				GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
			}
			logics.Add(this);
			base.AfterGridCreated();
		}
	}
	public class JellyUI : BallBaseUI
	{
		public SpriteRenderer MainSprite;

		public AnimationClip[] clips;

		private Animation mation;

		public override void OnCreate()
		{
			transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1f);
			mation = GetComponentInChildren<Animation>();
			AnimationClip[] array = clips;
			foreach (AnimationClip animationClip in array)
			{
				animationClip.legacy = true;
				mation.AddClip(animationClip, animationClip.name);
			}
			base.OnCreate();
		}

		public IEnumerator Spread(Tile tile, CounterByReferance counter)
		{
			// Raised for the whole spread so code waiting on this counter treats the move as still
			// running; it is lowered only after the new jelly is registered.
			counter.counter++;
			mation.Play("Shake3");
			mation.wrapMode = WrapMode.Loop;
			yield return new WaitForSeconds(0.8f);
			BallBaseLogic ball = GameGrid.CommonCreateBall(BallBaseLogic.BallObjectType.JELLY, BallBaseLogic.BallObjectColor.NON, tile);
			BallBaseUI tran = ball.GetUI();
			// The new ball starts at the spreading jelly's position and slides to its own tile
			// over 0.1 s. At 0.05 s, normalize is 0.5, so it is halfway.
			tran.transform.position = logicBase.CurrentTile.GetWorldPosition();
			float startTime = UnityEngine.Time.time;
			float normalize = 0f;
			Vector3 endPos = tran.logicBase.CurrentTile.GetWorldPosition();
			Audio.instance.playSound("BlockBlast2-slicefruit", 0.05f);
			while (normalize < 1f)
			{
				normalize = (Time.time - startTime) / 0.1f;
				tran.transform.position = Vector3.Lerp(logicBase.CurrentTile.GetWorldPosition(), endPos, normalize);
				yield return null;
			}
			// Snaps exactly onto the target, since the last frame's normalize can pass 1.
			tran.transform.position = endPos;
			mation.Stop();
			GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
			effect.transform.SetParent(transform.parent);
			effect.transform.position = endPos;
			effect.SetActive(true);
			// Runs the grid-registration step on the new ball, which for a JellyLogic adds it to
			// logics so it can spread in later moves.
			tran.logicBase.AfterGridCreated();
			counter.counter--;
		}
	}
}
