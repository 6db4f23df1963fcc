/*
 * Runs every helicopter through one shared static handler at the fall-down-finish stage. The first
 * helicopter created while staticEventManaged is false clears the shared list and registers the
 * handler under its own key. Later ones only add themselves to the list. On each pass a helicopter
 * on the bottom spot is destroyed and removed. Otherwise, unless creation and movement are
 * ignored, it swaps places with the falling main object just below it, animated through its view
 * with staggered delays, or done at once when there is no view. A helicopter that has just fallen
 * skips one pass. The handler returns true if anything moved or was removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class HelicopterLogic : PlayObjectBaseLogic
    {
        /// <summary>
        /// Shared by all helicopters. The handler reads it from the end, so later-added helicopters
        /// are handled and staggered first.
        /// </summary>
        public static List<HelicopterLogic> logics = new List<HelicopterLogic>();
        HelicopterUI uiObject;
        /// <summary>
        /// Set by OnMoveDownFinish so that the next handler pass clears the flag and skips this
        /// helicopter instead of swapping it again.
        /// </summary>
        bool falldown = false;
        public override void OnCreate()
        {
            base.OnCreate();
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            }
            logics.Add(this);
        }

        /// <summary>
        /// Guards the one-time setup. While it is true, new helicopters neither clear the list nor
        /// register the handler again.
        /// </summary>
        public static bool staticEventManaged = false;
        
        static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            bool itemMoved = false;
            int counterfordelay = 0;
            // Going backward keeps the remaining indices valid when the current entry is removed
            // inside the loop.
            for (int i = logics.Count - 1; i >= 0; i--)
            {
                HelicopterLogic currentHelicopterUI = logics[i];
                // Reaching the bottom spot removes the helicopter even when ignoreCreationAndMove
                // is true.
                if (currentHelicopterUI.CurrentTile.IsBottomSpot)
                {
                    currentHelicopterUI.DestroySelfDisableEffect(true, false);
                    itemMoved = true;
                    logics.Remove(currentHelicopterUI);
                }
                else if (!ignoreCreationAndMove)
                {
                    if (currentHelicopterUI.falldown)
                    {
                        currentHelicopterUI.falldown = false;
                        continue;
                    }
                    Tile downTile = Board.GetTile(currentHelicopterUI.CurrentTile.GetX(), currentHelicopterUI.CurrentTile.GetY() + 1, true);
                    // Only a falling, non-balloon main object on an existing non-jail tile at Y+1
                    // is swapped. Any other case leaves the helicopter where it is.
                    if (downTile == null || downTile.IsJail() || downTile.GetMainObject() == null || (downTile.GetMainObject() != null && (!downTile.GetMainObject().GetIsFallDown() || BallonsLogic.IsBalloon(downTile.GetMainObject().MainType))))
                    {
                        continue;
                    }
                    // Order matters: the lower object is moved into the helicopter's current tile
                    // before the helicopter takes the lower tile, and if reversed CurrentTile
                    // would already point to downTile.
                    var Action = new Action(() => {
                        PlayObjectBaseLogic itemAtDownTile = downTile.GetMainObject();
                        if (itemAtDownTile != null)
                            itemAtDownTile.SetTile(currentHelicopterUI.CurrentTile);
                        currentHelicopterUI.SetTile(downTile);
                    });
                    if (currentHelicopterUI.uiObject != null)
                    {
                        // The stagger index rises only for animated swaps. For example, the first
                        // waits 0 s, the second 0.2 s and the third 0.4 s.
                        currentHelicopterUI.uiObject.StartCoroutine(currentHelicopterUI.uiObject.SwitchTiles(downTile, Action, counter, counterfordelay));
                        counterfordelay++;
                    }
                    else
                        Action.Invoke();
                    itemMoved = true;
                }
            }
            return itemMoved;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            // Removing here as well keeps the static list from holding helicopters that were
            // destroyed by other means.
            logics.Remove(this);
            base.OnDestroy(disableEvents);
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = UnityEngine.Object.Instantiate(PrefabsReferance.instance.Helicopter).GetComponent<HelicopterUI>();
            return uiObject;
        }

        public override void OnMoveDownFinish()
        {
            // Marks the fall so that the next static pass leaves this helicopter in place.
            falldown = true;
            base.OnMoveDownFinish();
        }
    }
}
