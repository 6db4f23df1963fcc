/*
 * Runs bubble machines: fixed pieces that, once hit during a move, each drop a new bubble on a
 * free tile after pieces finish falling. Every machine adds itself to a shared static list, but
 * only the first one created registers the static CreateBubble handler with OnFallDownFinish. That
 * handler therefore serves all machines in the list. Each machine's hitted flag is set by OnHit
 * and cleared when the move finishes, so a machine produces at most one bubble per fall-down pass.
 * When a machine has a view, the bubble is created at the end of that view's launch animation;
 * otherwise it is created at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class BubblesMachineLogic : PlayObjectBaseLogic
    {
        bool hitted;
        BubblesMachineUI uiObject;
        /// <summary>
        /// Shared by all machines, so the handler below is registered once and not once per
        /// machine.
        /// </summary>
        public static bool staticEventManaged;
        public static List<BubblesMachineLogic> logics = new List<BubblesMachineLogic>();
        public override void OnCreate()
        {
            base.OnCreate();
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                // Clearing here drops any machines left in the list from earlier, but only on the
                // call that registers the handler.
                BubblesMachineLogic.logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, CreateBubble);
            }
            BubblesMachineLogic.logics.Add(this);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            // The very large life count, together with GetNeverBeDestroyed, keeps hits from using
            // the machine up.
            this.objectLives = 1000000;
        }

        private void OnMoveFinish()
        {
            hitted = false;
        }

        /// <summary>
        /// The bool result is always false, on every path shown.
        /// </summary>
        static bool CreateBubble(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
                return false;
            // Trims the candidate tiles in place. A tile is removed if it holds a bubble, holds
            // more than one object, or touches a bubble machine. A tile with no objects never
            // enters the inner loop, so it stays. Walking from the end keeps RemoveAt from
            // shifting tiles that are still unvisited.
            var tiles = Board.instance.GetTilesAllColors();
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                
                for (int j = 0; j < tiles[i].ObjectsInTile.Count; j++)
                {
                    bool nextT = false;
                    var neig = tiles[i].Neighbors;
                    for (int k = 0; k < neig.Count && !nextT; k++)
                    {
                        for (int l = 0; l < neig[k].ObjectsInTile.Count && !nextT; l++)
                        {
                            if (neig[k].ObjectsInTile[l].MainType == PlayObjectType.BUBBLE_MACHINE)
                            {
                                nextT = true;
                                break;
                            }
                        }
                    }
                    if (tiles[i].ObjectsInTile[j].MainType == PlayObjectType.BUBBLE || tiles[i].ObjectsInTile.Count > 1 || nextT)
                    {
                        tiles.RemoveAt(i);
                        break;
                    }
                }
            }
            if (tiles.Count == 0)
                return false;

            // Counts only machines that have a view, so each animated launch gets a delay index of
            // 0, 1, 2 and so on, and machines without a view create their bubble instantly.
            int bubblecount = 0;
            for (int i = 0; i < logics.Count; i++)
            {
                BubblesMachineLogic tempLogic = logics[i];
                if (tempLogic.hitted)
                {
                    if (tiles.Count == 0)
                        continue;
                    Tile tile = tiles[RandomManager.GetRandom(0, tiles.Count)];
                    // Each chosen tile is removed, so no two machines target the same tile. When
                    // more machines are hit than tiles remain, the extra machines are skipped.
                    tiles.Remove(tile);
                    System.Action createB = () =>
                    {
                        var createdBuble = Board.instance.CommonCreateNewPlayObject(tile, PlayObjectType.BUBBLE, PlayObjectColor.NON, false, true);
                    };
                    if (tempLogic.uiObject != null)
                    {
                        tempLogic.uiObject.StartCoroutine(tempLogic.uiObject.CreateBubble(counter, tile, createB, bubblecount));
                        bubblecount++;
                    }
                    else
                    {
                        createB();
                    }
                }
            }
            return false;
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

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.BubbleMachine).GetComponent<BubblesMachineUI>();
            return uiObject;
        }
    }
}
