/*
 * Spaceships swap places with random touchable tiles after each fall-down; a ship that was hit
 * sits out one round. All ships share a static list and one fall-down callback, registered by the
 * first ship created, and each ship leaves the list in OnDestroy. Each ship starts with two lives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class SpaceshipLogic : PlayObjectBaseLogic
	{
		SpaceshipUI uiObject;

		public static List<SpaceshipLogic> spaceShips = new List<SpaceshipLogic>();
		public static bool staticEventManaged;

		bool gotHit;

		public override void OnCreate()
		{
			base.OnCreate();
			if (!staticEventManaged)
			{
				staticEventManaged = true;
				spaceShips.Clear();
				GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
			}
			objectLives = 2;
			spaceShips.Add(this);
		}

		static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
		{
			if (ignoreCreationAndMove == false)
			{
				// Candidates are non-jail tiles with a touchable object; the list is a copy, so
				// removals don't touch the board's list.
				List<Tile> tiles = new List<Tile>(Board.instance.GetTilesAllColors());
				for (int i = tiles.Count - 1; i >= 0; i--)
				{
					if (tiles[i].IsJail() || tiles[i].GetTouchableObject() == null)
					{
						tiles.RemoveAt(i);
					}
				}
				if (tiles.Count == 0 || spaceShips.Count == 0)
				{
					return false;
				}
				// The first pass finds the first and last ship that will move: ships not hit,
				// capped at the number of candidates. With three unhit ships and two tiles, ships
				// 0 and 1 are first and last.
				int firstValidIndex = -1;
				int lastValidIndex = -1;
				int validCount = 0;
				for (int i = 0; i < spaceShips.Count; i++)
				{
					SpaceshipLogic current = spaceShips[i];
					if (current.gotHit)
					{
						continue;
					}

					if (validCount == tiles.Count)
					{
						break;
					}
					validCount++;
					firstValidIndex = firstValidIndex == -1 ? i : firstValidIndex;
					lastValidIndex = i;
				}
				AudioSource spaceshipAudio = null;
				for (int i = 0; i < spaceShips.Count; i++)
				{
					SpaceshipLogic current = spaceShips[i];
					// Hit ships skip this round and have the flag cleared for the next.
					if (current.gotHit)
					{
						current.gotHit = false;
						continue;
					}
					if (tiles.Count == 0)
					{
						continue;
					}
					// The chosen tile is removed, so no two ships swap with the same tile.
					Tile rtile = tiles[RandomManager.GetRandom(0, tiles.Count)];
					tiles.Remove(rtile);

					// The swap moves the tile's main object to the ship's tile and the ship to the
					// chosen tile.
					Action action = () =>
					{
						PlayObjectBaseLogic objRTile = rtile.GetMainObject();
						objRTile.SetTile(current.CurrentTile);
						current.SetTile(rtile);
					};
					if (current.uiObject != null)
					{

						// The sound starts only for the first moving ship, and the same
						// AudioSource is passed to each later ship's animation along with whether
						// it is the last.
						if (i == firstValidIndex)
						{
							spaceshipAudio = Audio.instance.playSound("BlockBlast2-alien", 0.2f);

						}
						current.uiObject.StartCoroutine(current.uiObject
							.SwitchTiles(rtile, action, counter, i, (lastValidIndex == i), spaceshipAudio));

					}
					else
					{
						action();
					}
				}
				// Returns true whenever there are candidates and ships, even if every ship sat
				// this round out.
				return true;
			}
			return false;
		}
		protected override void OnDestroy(bool disableEvents)
		{
			// Leaves the shared list before base teardown, so later rounds never pick a destroyed
			// ship.
			spaceShips.Remove(this);
			base.OnDestroy(disableEvents);
		}
		public override bool GetCanBeTouched()
		{
			return false;
		}
		public override bool GetIsFallDown()
		{
			return false;
		}
		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}
		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			uiObject = GameObject.Instantiate(PrefabsReferance.instance.Spaceship).GetComponent<SpaceshipUI>();
			return uiObject;
		}
		public override void OnHit(HitTreeData hitter, CounterByReferance counter)
		{
			gotHit = true;
			base.OnHit(hitter, counter);
		}
	}
}
