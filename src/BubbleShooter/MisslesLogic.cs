/*
 * A rocket booster whose hit area is the stretch of tiles on its own row, found by flooding
 * through neighbours with the same Y. The UI records whether the ball fell and, if it did, skips
 * the rocket sound, effect and base destroy handling when the ball is removed.
 */
using System.Collections.Generic;
using BlockBlastTwo;
using UnityEngine;

namespace BubbleShooter
{
	public class MisslesLogic : BallBaseLogic
	{
		public override CanBeHitTypes GetCanBeHitType()
		{
			return CanBeHitTypes.ALL;
		}

		public override bool GetCanHitNeighbor()
		{
			return true;
		}

		public override bool GetIsBoost()
		{
			return true;
		}

		public override bool GetIsHitAll()
		{
			return true;
		}

		public override bool GetExplodeOnHit()
		{
			return true;
		}

		public override List<Tile> GetHitableTiles()
		{
			List<Tile> addedList = new List<Tile>
			{
				CurrentTile
			};
			bool pass;
			// Repeats whole passes until one adds nothing. Each pass appends same-row neighbours
			// of every listed tile, including tiles appended during that pass, so the list ends as
			// the connected stretch of the row reached from the start tile.
			do
			{
				pass = false;
				for (int i = 0; i < addedList.Count; i++)
				{
					Tile tile = addedList[i];
					if (!addedList.Contains(tile) && tile.Y == CurrentTile.Y)
					{
						pass = true;
						addedList.Add(tile);
					}
					for (int j = 0; j < tile.Neighbors.Count; j++)
					{
						Tile neighbor = tile.Neighbors[j];
						if (!addedList.Contains(neighbor) && neighbor.Y == CurrentTile.Y)
						{
							pass = true;
							addedList.Add(neighbor);
						}
					}
				}
			}
			while (pass);
			// The start tile seeds the search and is removed at the end, so the rocket never
			// targets its own tile.
			if (addedList.Contains(CurrentTile))
			{
				addedList.Remove(CurrentTile);
			}
			return addedList;
		}

		public override BallBaseUI CreatePlayObjectUI()
		{
			return Object.Instantiate(PrefabReferance.instance.ROCKETS).GetComponent<BallBaseUI>();
		}
	}
	public class MisslesUI : BallBaseUI
	{
		public SpriteRenderer MainSprite;

		public GameObject DestroyEffectMissles;

		private bool disableHit;

		public override void OnCreate()
		{
			// A fallen rocket sets this flag, so OnDestroyed skips both the effect and the base
			// call.
			logicBase.OnFallEvent += delegate
			{
				disableHit = true;
			};
			transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1f);
			base.OnCreate();
		}

		public override void OnDestroyed(bool disableEvents, CounterByReferance counter)
		{
			if (!disableHit)
			{
				Audio.instance.playSound("BlockBlast-Rocket", 0.05f);
				GameObject effect = Object.Instantiate(DestroyEffectMissles);
				effect.transform.position = transform.position;
				// The effect spans one and a half ball radii.
				effect.GetComponent<RocketEffect>().WorldSize = GameGrid.instance.BallRadius * 1.5f;
				effect.SetActive(true);
				base.OnDestroyed(disableEvents, counter);
			}
		}
	}
}
