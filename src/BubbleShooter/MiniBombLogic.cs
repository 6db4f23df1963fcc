/*
 * A mini bomb booster that, when it explodes, hits every tile adjacent to its own. Its UI scales
 * to ball size and plays a bomb sound before the base explode animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
	public class MiniBombLogic : BallBaseLogic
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
			// Copies the neighbours and drops duplicates and the bomb's own tile, so each adjacent
			// tile is hit once.
			List<Tile> tileList = new List<Tile>();
			for (int i = 0; i < CurrentTile.Neighbors.Count; i++)
			{
				Tile tile = CurrentTile.Neighbors[i];
				if (!tileList.Contains(tile))
				{
					tileList.Add(tile);
				}
			}
			if (tileList.Contains(CurrentTile))
			{
				tileList.Remove(CurrentTile);
			}
			return tileList;
		}

		public override BallBaseUI CreatePlayObjectUI()
		{
			return Object.Instantiate(PrefabReferance.instance.MINI_BOMB).GetComponent<BallBaseUI>();
		}
	}
	public class MiniBombUI : BallBaseUI
	{
		public SpriteRenderer MainSprite;

		public override void OnCreate()
		{
			transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1f);
			base.OnCreate();
		}

		protected override void PlayExplodeAnim(CounterByReferance counter)
		{
			Audio.instance.playSound("BlockBlast-Bomb", 0.05f);
			base.PlayExplodeAnim(counter);
		}
	}
}
