/*
 * Moves helicopters one tile toward Y+1 after each fall-down pass by swapping with the object
 * there, and removes a helicopter once it stands on a bottom spot. All live helicopters are kept
 * in a static list. A single static fall-down handler, registered by the first helicopter created
 * while staticEventManaged is false, processes them all. OnMoveDownFinish sets a flag that makes a
 * helicopter skip one swap, and OnDestroy takes it out of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class HelicopterLogic : PlayObjectBaseLogic
    {
        HelicopterUI uiObject;

        public static List<HelicopterLogic> logics = new List<HelicopterLogic>();

        /// <summary>
        /// Guards the single registration; the handler is keyed to whichever helicopter set this
        /// flag.
        /// </summary>
        public static bool staticEventManaged;

        bool falldown;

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

        static bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            bool fallDown = false;

            int counterTemp = 0;

            // Walks backwards so removing the current entry does not skip the next one.
            for (int i = logics.Count - 1; i >= 0; i--)
            {
                var current = logics[i];

                // A helicopter on a bottom spot is destroyed even when ignoreCreationAndMove is
                // set.
                if (current.CurrentTile.IsBottomSpot)
                {
                    current.DestroySelfDisableEffect(true, false);
                    fallDown = true;

                    logics.Remove(current);

                    continue;
                }

                if (ignoreCreationAndMove)
                {
                    continue;
                }

                // A helicopter that has just fallen waits one pass before swapping; clearing the
                // flag lets it swap on the next pass.
                if (current.falldown)
                {
                    current.falldown = false;
                    continue;
                }

                Tile otherTile = Board.GetTile(current.CurrentTile.GetX(), current.CurrentTile.GetY() + 1, true);


                if (otherTile == null || otherTile.IsJail())
                {
                    continue;
                }
                if (otherTile.GetMainObject() == null)
                {
                    continue;
                }
                // Objects that don't fall, and balloons, are never swapped with.
                if (otherTile.GetMainObject() != null && otherTile.GetMainObject().GetIsFallDown() == false || BallonsLogic.IsBalloon(otherTile.GetMainObject().MainType))
                {
                    continue;
                }

                // Swaps logic tiles: the object above takes the helicopter's tile first, then the
                // helicopter takes the other tile.
                Action handle = () =>
                {
                    var otherobject = otherTile.GetMainObject();
                    if (otherobject != null)
                    {
                        otherobject.SetTile(current.CurrentTile);
                    }

                    current.SetTile(otherTile);
                };
                //helicopter needs extra animation
                if (current.uiObject != null)
                {
                    // counterTemp staggers the hops. The first animated helicopter starts at once,
                    // the next after 0.2 s and the third after 0.4 s.
                    current.uiObject.StartCoroutine(current.uiObject.SwitchTiles(otherTile, handle, counter, counterTemp));
                    counterTemp++;
                }
                else
                {
                    // Without a UI, the tiles swap at once.
                    handle();
                }

                fallDown = true;
            }

            // Returns true if any helicopter was removed or swapped in this pass.
            return fallDown;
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
            return CanBeHitTypes.NON;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject uiPrefab = MonoBehaviour.Instantiate(PrefabsReferance.instance.Helicopter);
            uiObject = uiPrefab.GetComponent<HelicopterUI>();
            return uiObject;
        }

        public override void OnMoveDownFinish(List<Vector2Int> movesTracked, int maxRaise, bool isNew, CounterByReferance counter)
        {
            falldown = true;

            base.OnMoveDownFinish(movesTracked, maxRaise, isNew, counter);
        }
    }
}
