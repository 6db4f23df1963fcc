/*
 * Conveyor belt pieces link into a path and move what sits on them after each move. Once the grid
 * is built, AfterGridCreated walks from a piece through neighbouring belt pieces and sets each
 * one's next tile. On every move-finish event, a piece either destroys the belt pieces reached
 * from it when all of them are empty, or starts its UI moving toward next.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class ConveyorBeltLogic : BallBaseLogic
    {

        /// <summary>
        /// Tile of the following belt piece. It stays null if AfterGridCreated finds no piece to
        /// link to.
        /// </summary>
        private Tile next;
        private ConveyorBeltUI uiObject;

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }

        public override bool CanMoveConveyorBelt()
        {
            return false;
        }

        public override bool CanBeAlphaByGhost()
        {
            return false;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.CONVEYOR_BALT);
            return uiObject = g.GetComponent<ConveyorBeltUI>();
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override void AfterGridCreated()
        {

            bool flag = false;
            ConveyorBeltLogic curLogic = this;
            ConveyorBeltLogic lastLogic = null;
            // Each pass links curLogic to the first neighbouring belt piece that is not the one
            // just left, then steps onto it. The walk stops at a piece that is already linked or
            // has no such neighbour. Example: P0-P1-P2 in a row, starting at P0. P0.next becomes
            // P1's tile and P1.next becomes P2's tile. P2 sees only P1, so it stays unlinked on
            // this walk.
            do
            {
                flag = false;

                // The !flag condition, together with the break below, leaves both loops after the
                // first link.
                for (int i = 0; !flag && i < curLogic.CurrentTile.Neighbors.Count; i++)
                {
                    Tile t = curLogic.CurrentTile.Neighbors[i];
                    for (int j = 0; j < t.BallsInTile.Count; j++)
                    {
                        BallBaseLogic b = t.BallsInTile[j];
                        if (b != null )
                        {
                            if (b.MainType == MainType)
                            {
                                ConveyorBeltLogic other = b as ConveyorBeltLogic;
                                if (curLogic.next != null || other == lastLogic)
                                    continue;

                                curLogic.next = other.CurrentTile;

                                lastLogic = curLogic;

                                curLogic = other;
                                flag = true;
                                break;
                            }

                        }
                    }
                }



            }
            while (flag);


            base.AfterGridCreated();
        }

        public override void OnCreate()
        {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
            base.OnCreate();
        }

        protected override void OnDestroy(bool disableEvents,CounterByReferance counter)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents,counter);
        }

        override public void OnFall(CounterByReferance counter, int lowestY)
        {

            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;

            base.OnFall(counter, lowestY);
        }

        public void OnMoveFinishEvent(CounterByReferance counter)
        {
            // A piece that is no longer on a tile ignores the event.
            if (CurrentTile == null)
                return;

            List<BallBaseLogic> mustDestoyParts = new List<BallBaseLogic>();
            AddPartsToDestroy(mustDestoyParts);


            if (mustDestoyParts.Count > 0)
            {

                for (int i = 0; i < mustDestoyParts.Count; i++)
                {
                    mustDestoyParts[i].ForceDestroy(true, false);
                }

            }
            else
            {
                uiObject.StartCoroutine(uiObject.Move(counter, next));
            }

        }

        private void AddPartsToDestroy(List<BallBaseLogic> parts)
        {

            // A piece counts as empty when its tile holds only itself, or holds two balls where
            // one is a SPINNER_BIG_EDGE.
            bool addMeAndNext = CurrentTile.BallsInTile.Count == 1;

            if (!addMeAndNext && CurrentTile.BallsInTile.Count == 2)
            {
                for (int i = 0; i < CurrentTile.BallsInTile.Count; i++)
                {
                    if (CurrentTile.BallsInTile[i].MainType == BallObjectType.SPINNER_BIG_EDGE)
                    {
                        addMeAndNext = true;
                    }
                }
            }

            if (addMeAndNext)
            {

                // Contains stops the walk on a closed loop. Three empty pieces in a ring add P0,
                // P1 and P2, and then P2's next leads back to P0, which is already listed.
                if (!parts.Contains(this))
                {
                    parts.Add(this);

                    for (int j = 0; j < next.BallsInTile.Count; j++)
                    {
                        if (next.BallsInTile[j].MainType == MainType)
                        {
                            (next.BallsInTile[j] as ConveyorBeltLogic).AddPartsToDestroy(parts);
                        }
                    }
                }
            }
            else
            {
                // An occupied piece clears the list gathered so far, so OnMoveFinishEvent moves
                // the belt instead of destroying part of it.
                parts.Clear();
            }
        }
    }
}
