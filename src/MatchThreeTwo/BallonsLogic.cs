/*
 * Balloons rise. After each fall-down pass, every balloon that did not just move down swaps places
 * with a falling object directly above it. One static callback serves all balloons; it walks the
 * static list that each balloon joins on creation and leaves on destroy. Swaps are animated
 * through each balloon's UI with staggered delays, or applied at once without UI. The callback
 * returns true if any swap happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
	public class BallonsLogic : PlayObjectBaseLogic
	{
		BallonsUI uiObject;
		bool falldown;
		public static List<BallonsLogic> logics = new List<BallonsLogic>();
		public override void OnCreate()
		{
			base.OnCreate();
			// The flag is static, so only the first balloon created while it is false clears stale
			// list entries and registers the shared callback.
			if (!staticEventManaged)
			{
				staticEventManaged = true;
				logics.Clear();
				GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
			}
				logics.Add(this);
		}
		public static bool staticEventManaged;
		public static bool IsBalloon(PlayObjectBaseLogic.PlayObjectType type)
        {
            return (
                type == PlayObjectBaseLogic.PlayObjectType.BALLOON_A||
                type == PlayObjectBaseLogic.PlayObjectType.BALLOON_B||
                type == PlayObjectBaseLogic.PlayObjectType.BALLOON_C||
                type == PlayObjectBaseLogic.PlayObjectType.BALLOON_D||
                type == PlayObjectBaseLogic.PlayObjectType.BALLOON_E||
                type == PlayObjectBaseLogic.PlayObjectType.HELICOPTER);
        }
		private static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }
            bool fellDown = false;
            int delayIndex = 0;
            for (int j = 0; j < logics.Count; j++)
			{
				BallonsLogic current = logics[j];
				// A balloon that just finished moving down sits out one rise pass; the flag is
				// used up here.
				if (current.falldown)
				{
					current.falldown = false;
					continue;
				}
				Tile tileAbove = Board.GetTile(current.CurrentTile.GetX(), current.CurrentTile.GetY() + 1);

                // Rises only into a non-jail tile above whose main object falls and is not itself
                // a balloon or helicopter type.
                if (tileAbove == null || tileAbove.IsJail() || tileAbove.GetMainObject() == null || (tileAbove.GetMainObject() != null && (tileAbove.GetMainObject().GetIsFallDown() == false || IsBalloon(tileAbove.GetMainObject().MainType)) ))
                {
                    continue;
                }

                

                // Swaps ownership: the object above moves to the balloon's tile, then the balloon
                // takes the upper tile.
                Action action = () =>
				{
					PlayObjectBaseLogic otherObject = tileAbove.GetMainObject();
					if (otherObject != null)
					{
						otherObject.SetTile(current.CurrentTile);
					}
					current.SetTile(tileAbove);
				};
				if (current.uiObject != null)
				{
					current.uiObject.StartCoroutine(current.uiObject.SwitchTiles(tileAbove, action, counter, delayIndex));
					// Each animated swap starts 0.2 seconds after the one before it.
					delayIndex++;
				}
				else
				{
					action.Invoke();
				}
				fellDown = true;

			}
			return fellDown;
        }
		protected override void OnDestroy(bool disableEvents)
		{
			logics.Remove(this);
			base.OnDestroy(disableEvents);
		}
		public override CanBeHitTypes GetCanBeHitType()
		{
			return CanBeHitTypes.SAME_COLOR;
		}

		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			uiObject = UnityEngine.GameObject.Instantiate(PrefabsReferance.instance.Balloon).GetComponent<BallonsUI>();
			return uiObject;
		}

		public override void OnMoveDownFinish()
		{
			falldown = true;
			base.OnMoveDownFinish();
		}
        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
