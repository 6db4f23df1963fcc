/*
 * An indestructible, non-falling machine. If it was hit during a move, it turns one random colored
 * tile into a balloon of a random existing color at the next fall-down pass. Each instance
 * subscribes to move-finish to clear its hit flag. One static callback, registered by the first
 * machine created while the static flag is false, walks the static list of machines and returns
 * true if any balloon was made.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
	public class BallonsMachineLogic : PlayObjectBaseLogic
	{
		public static List<BallonsMachineLogic> logics = new List<BallonsMachineLogic>();
		public override void OnCreate()
		{
			base.OnCreate();
			GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
			objectLives = 1000000;
			if (!staticEventManaged)
			{
				staticEventManaged = true;
				logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, CreateBalloon);
			}
			logics.Add(this);
		}
		bool hitted = false;
		private void OnMoveFinish()
		{
			hitted = false;
		}
		public static bool staticEventManaged;

		private static bool CreateBalloon(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
			if (ignoreCreationAndMove)
			{
				return false;
			}
			List<Tile> tiles = Board.instance.GetTilesAllColors();


			int delayIndex = 0;
			bool created = false;
			// Walks machines from last to first. Each hit machine takes a tile removed from the
			// shared pool, so two machines never get the same tile in one pass.
			for (int i = logics.Count-1; i >= 0; i--)
			{
				BallonsMachineLogic logic = logics[i];
				if (logic.hitted)
				{
					// Once the pool runs out, the remaining hit machines create nothing this pass.
					if(tiles.Count == 0)
					{
						continue;
					}
					int rand = RandomManager.GetRandom(0, tiles.Count);
					Tile tile = tiles[rand];
					tiles.RemoveAt(rand);
					// The color is picked once and captured, so the UI sprite index and the
					// created balloon use the same value.
					PlayObjectColor color = GameHandler.instance.GetRandomColorExsiting();
					Action action = () =>
					{
						tile.GetMainObject().DestroySelfDisableEffect(true,true);
						PlayObjectBaseLogic playObject = Board.instance.CommonCreateNewPlayObject(tile, PlayObjectBaseLogic.PlayObjectType.BALLOON_A, color, false, true);
					};
					if(logic.uiObject != null)
                    {
						logic.uiObject.StartCoroutine(logic.uiObject.CreateBalloon(counter, tile, action, (int)color, delayIndex));
						// Each animated machine launches 0.2 seconds after the one before it.
						delayIndex++;
					}
                    else
                    {
						action.Invoke();
                    }
					created = true;
				}
			}
			return created;
        }
		
		public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
		{
			hitted = true;
			base.OnHit(hitter, counter, ignoreCreation);
		}

		public override bool GetCanBeTouched()
		{
			return false;
		}

		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}
		public override bool GetNeverBeDestroyed()
		{
			return true;
		}
		public override bool GetIsFallDown()
		{
			return false;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{ 
			uiObject = UnityEngine.GameObject.Instantiate(PrefabsReferance.instance.BalloonMachine).GetComponent<BallonsMachineUI>();
			return uiObject;
		}

		BallonsMachineUI uiObject;
	}
}
