/*
 * Spaceship balls swap places with bubbles after each move. Ships join a shared list when the grid
 * is built. One static handler on the move-finish event pairs each visible ship not hit this move
 * with a different random visible tile holding a lone normal bubble, then exchanges their tiles.
 * SpaceshipUI animates the swap when it exists. A hit or a fall marks a ship to sit out the next
 * swap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
	public class SpaceshipLogic : BallBaseLogic
	{
		private SpaceshipUI uiObject;

		public static bool staticEventManaged;

		/// <summary>
		/// Set by a hit or fall and cleared when the handler skips the ship, so the ship sits out
		/// exactly one swap.
		/// </summary>
		private bool gotHit;

		public static List<SpaceshipLogic> spaceShips = new List<SpaceshipLogic>();

		public override void OnCreate()
		{
			base.OnCreate();
		}

		private static void OnMoveFinishEvent(CounterByReferance counter)
		{

			List<Tile> critics = new List<Tile>(GameGrid.instance.GetVisableTiles());

			// A copy filtered down to ships on visible tiles; the shared list itself is left
			// untouched.
			List<SpaceshipLogic> shipsTemp = new List<SpaceshipLogic>(spaceShips);

			for (int i = shipsTemp.Count - 1; i >= 0; i--)
			{
				if (!critics.Contains(shipsTemp[i].CurrentTile))
				{
					shipsTemp.RemoveAt(i);
				}
			}

			// Targets are visible tiles holding exactly one ball, and that ball must be a normal
			// bubble.
			for (int i = critics.Count - 1; i >= 0; i--)
			{
				if (critics[i].BallsInTile.Count != 1 ||
					critics[i].GetMainBall() == null ||
					critics[i].GetMainBall().MainType != BallObjectType.NORMAL_BUBBLE)
				{
					critics.RemoveAt(i);
				}
			}

			if (critics.Count == 0 || shipsTemp.Count == 0)
			{
				return;
			}

			// The first and last indices of ships not marked as hit. The first starts the shared
			// sound, and the last is flagged to SwitchTiles.
			int firstValideShipIndex = -1;
			int lastValideShipIndex = -1;

			for (int i = 0; i < shipsTemp.Count; i++)
			{
				SpaceshipLogic ship = shipsTemp[i];
				if (ship.gotHit)
				{
					continue;
				}

				firstValideShipIndex = firstValideShipIndex == -1 ? i : firstValideShipIndex;
				lastValideShipIndex = i;
			}

			AudioSource spaceShipAudio = null;
			for (int i = 0; i < shipsTemp.Count; i++)
			{
				SpaceshipLogic ship = shipsTemp[i];
				if (ship.gotHit)
				{
					ship.gotHit = false;
					continue;
				}

				if (critics.Count == 0)
				{
					continue;
				}

				// The tile is removed from the list so no two ships pick the same one; if ships
				// outnumber tiles, the extra ships stay put.
				Tile rTile = critics[RandomManager.GetRandom(0, critics.Count)];
				critics.Remove(rTile);

				// The bubble takes the ship's tile and the ship takes the bubble's. This runs
				// inside the UI coroutine, or at once when the ship has no UI.
				System.Action switchAction = delegate ()
				{
					BallBaseLogic rBall = rTile.GetMainBall();
					rBall.SetTile(ship.CurrentTile);
					ship.SetTile(rTile);
				};

				if (ship.uiObject != null)
				{
					if (i == firstValideShipIndex)
					{
						// Only the first valid ship starts the sound. Later ships receive the same
						// AudioSource, which stays null if that first ship has no UI.
						spaceShipAudio = Audio.instance.playSound("BlockBlast2-alien", 0.2f);
					}
					ship.uiObject.StartCoroutine(ship.uiObject.SwitchTiles(rTile, switchAction, counter, i, lastValideShipIndex == i, spaceShipAudio));
				}
				else
				{
					switchAction();
				}
			}
		}

		protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
		{
			spaceShips.Remove(this);
			base.OnDestroy(disableEvents, counter);
		}

		public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
		{
			gotHit = true;
			base.OnHit(hitter, counter);
		}

		public override void OnFall(CounterByReferance counter, int lowestY)
		{
			gotHit = true;
			base.OnFall(counter, lowestY);
		}

		public override bool GetExplodeOnHit()
		{
			return true;
		}

		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}

		public override BallBaseUI CreatePlayObjectUI()
		{
			GameObject mainObject = UnityEngine.Object.Instantiate(PrefabReferance.instance.SPACESHIP);
			return uiObject = mainObject.GetComponent<SpaceshipUI>();
		}

		public override void AfterGridCreated()
		{
			// Subscribes the handler once and clears leftover ships on the first registration.
			if (!staticEventManaged)
			{
				staticEventManaged = true;
				spaceShips.Clear();
				GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
			}
			spaceShips.Add(this);
			base.AfterGridCreated();
		}
	}
}
