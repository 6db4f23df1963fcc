/*
 * A booster that hits every visible normal bubble or balloon of one colour. The colour comes from
 * the ball that hits it or, if that ball has none, is drawn at random, and it stays fixed once
 * chosen. OnHit hits each matching tile before the base hit handling runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
	public class MultiColorBombLogic : BallBaseLogic
	{
		/// <summary>
		/// NON means no colour has been chosen yet; both GetHitableTiles and OnHit pick one when
		/// they find it.
		/// </summary>
		public BallObjectColor ColorToHit;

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
			if (ColorToHit == BallObjectColor.NON)
			{
				// The fallback draw is shifted by one past value 0. It is replaced by a random
				// entry from the player's colour list whenever that list is not empty.
				BallObjectColor newColor = (BallObjectColor)(RandomManager.GetRandom(0, GameHandler.instance.MaxColor) + 1);
                List<BallObjectColor> colors = new List<BallObjectColor>(PlayerHandler.instance.GetRandomColorForBall());
                if(colors.Count > 0)
                {
                    newColor = colors[UnityEngine.Random.Range(0, colors.Count)];
                }
				ColorToHit = newColor;
			}
			List<Tile> hitableTiles = new List<Tile>();
			List<Tile> tileList = GameGrid.instance.GetVisableTiles();
			for (int i = 0; i < tileList.Count; i++)
			{
				Tile iTile = tileList[i];
				for (int j = 0; j < iTile.BallsInTile.Count; j++)
				{
					BallBaseLogic ball = iTile.BallsInTile[j];
					// A tile is added once per matching ball, so a tile holding two matching balls
					// appears twice.
					if ((ball.MainType == BallObjectType.NORMAL_BUBBLE || ball.MainType == BallObjectType.BALLOON) && ball.ColorType == ColorToHit)
					{
						hitableTiles.Add(ball.CurrentTile);
					}
				}
			}
			return hitableTiles;
		}

		public override BallBaseUI CreatePlayObjectUI()
		{
			return UnityEngine.Object.Instantiate(PrefabReferance.instance.MULTI_COLOR_BOMB).GetComponent<BallBaseUI>();
		}

		public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
		{
			// The colour is fixed before the tiles are hit, so a later OnHit on this bomb skips
			// the colour-wide hit and goes straight to the base handling.
			if (ColorToHit == BallObjectColor.NON)
			{
				ColorToHit = hitter.ColorType;
				if (ColorToHit == BallObjectColor.NON)
				{
					BallObjectColor newColor = (BallObjectColor)(RandomManager.GetRandom(0, GameHandler.instance.MaxColor) + 1);
					List<BallObjectColor> colors = new List<BallObjectColor>(PlayerHandler.instance.GetRandomColorForBall());
					if (colors.Count > 0)
					{
						newColor = colors[UnityEngine.Random.Range(0, colors.Count)];
					}
					ColorToHit = newColor;
				}
				List<Tile> tilet = GetHitableTiles();
				for (int i = 0; i < tilet.Count; i++)
				{
					tilet[i].OnHit(this, counter);
				}
			}
			base.OnHit(hitter, counter);
		}
	}
	public class MultiColorBombUI : BallBaseUI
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
