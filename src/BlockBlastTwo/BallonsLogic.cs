/*
 * Makes balloons rise: after each fall-down, every balloon that did not just fall swaps places
 * with a falling, non-balloon object directly above it. All balloons share one static list and one
 * static handler, registered by the first balloon created. OnMoveDownFinish marks a balloon that
 * fell so it skips one rise pass. Each swap runs through the balloon's UI animation when one
 * exists, or at once otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class BallonsLogic : PlayObjectBaseLogic
    {
        private BallonsUI uiObject;
        private bool falldown;

        /// <summary>
        /// Set by the first balloon, so the static handler is registered only once while it stays
        /// true.
        /// </summary>
        public static bool staticEventManaged = false;

        /// <summary>
        /// All live balloons, added on creation and removed in OnDestroy.
        /// </summary>
        public static List<BallonsLogic> logics = new List<BallonsLogic>();

        public override void OnCreate()
        {
            base.OnCreate();
            if (staticEventManaged == false)
            {
                staticEventManaged = true;
                logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            }

            logics.Add(this);
        }

        /// <summary>
        /// Treats the five balloon colors and the helicopter alike, so none of them is swapped past
        /// by a rising balloon.
        /// </summary>
        public static bool IsBalloon(PlayObjectType type)
        {
            return type == PlayObjectType.BALLOON_A || type == PlayObjectType.BALLOON_B ||
                type == PlayObjectType.BALLOON_C || type == PlayObjectType.BALLOON_D || type == PlayObjectType.BALLOON_E ||
                type == PlayObjectType.HELICOPTER;
        }

        private static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }

            bool ballonsMoved = false;
            int counterIndex = 0;
            for (int i = 0; i < logics.Count; i++)
            {
                BallonsLogic current = logics[i];
                // A balloon that fell during this pass stays put once and has its flag cleared, so
                // it can rise on the next pass.
                if (current.falldown)
                {
                    current.falldown = false;
                    continue;
                }

                Tile tileAbove = Board.GetTile(current.CurrentTile.GetX(), current.CurrentTile.GetY() + 1, true);
                if (tileAbove == null)
                {
                    continue;
                }

                if (tileAbove.IsJail())
                {
                    continue;
                }
                if (tileAbove.GetMainObject() == null)
                {
                    continue;
                }

                if (tileAbove.GetMainObject() != null)
                {
                    // Only objects that fall can be swapped down, and another balloon above blocks
                    // the rise.
                    if (tileAbove.GetMainObject().GetIsFallDown() == false || IsBalloon(tileAbove.GetMainObject().MainType))
                    {
                        continue;
                    }
                }

                // Deferred so the tile swap happens when the animation ends: the object above
                // moves into the balloon's tile first, then the balloon takes the tile above.
                Action action = () =>
                {
                    PlayObjectBaseLogic logicAbove = tileAbove.GetMainObject();
                    if (logicAbove != null)
                    {
                        logicAbove.SetTile(current.CurrentTile);
                    }
                    current.SetTile(tileAbove);
                };

                if (current.uiObject != null)
                {
                    current.uiObject.StartCoroutine(current.uiObject.SwitchTiles(tileAbove, action, counter, counterIndex));
                    // Counts only animated swaps, so their start delays stagger; the third one
                    // waits 0.2 seconds.
                    counterIndex++;
                }
                else
                {
                    action.Invoke();
                }

                ballonsMoved = true;
            }

            // True when any balloon moved, including swaps that are still animating.
            return ballonsMoved;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            logics.Remove(this);
            base.OnDestroy(disableEvents);
        }

        public override bool GetCanBeTouched()
        {
            return false;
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
            uiObject = MonoBehaviour.Instantiate(PrefabsReferance.instance.Balloon).GetComponent<BallonsUI>();
            return uiObject;
        }
        public override void OnMoveDownFinish(List<Vector2Int> movesTracked, int maxRaise, bool isNew, CounterByReferance counter)
        {
            // Marks the fall so the next rise pass skips this balloon once.
            falldown = true;
            base.OnMoveDownFinish(movesTracked, maxRaise, isNew, counter);
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            base.OnHit(hitter, counter);
        }
    }
}
