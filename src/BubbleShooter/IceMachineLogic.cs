/*
 * Defines the ice machine, which cannot be hit and places ice. Instances join a static list served
 * by one static handler that runs when a move finishes. The handler finds the visible tiles whose
 * main ball is an ice machine. Each listed machine on such a tile picks one random adjacent tile
 * holding exactly one normal bubble and creates an ice front there, after its shake animation or
 * at once without a UI. Unlike the earth bomb, the machine stays in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class IceMachineLogic : BallBaseLogic
    {
        /// <summary>
        /// Shared by all machines; it is cleared only when OnCreate runs while staticEventManaged
        /// is false.
        /// </summary>
        public static List<IceMachineLogic> logics = new List<IceMachineLogic>();
        IceMachineUI uiObject;
        public static bool staticEventManaged;
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabReferance.instance.ICE_MACHINE).GetComponent<IceMachineUI>();
            return uiObject;
        }
        public override void OnCreate()
        {
            base.OnCreate();
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                logics.Clear();
                // Only the first machine created while the flag is false subscribes the shared
                // static handler.
                GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
            }
            logics.Add(this);
        }
        static void OnMoveFinishEvent(CounterByReferance counter)
        {
            // A copy of the visible tiles, so the filter below does not change the grid's list; it
            // goes backwards so RemoveAt does not skip entries.
            var range = new List<Tile>(GameGrid.instance.GetVisableTiles());
            for (int i = range.Count - 1; i >= 0; i--)
            {
                if (range[i].GetMainBall() == null || range[i].GetMainBall().MainType != BallObjectType.ICE_MACHINE)
                    range.RemoveAt(i);
            }
            // Nothing to do when no ice machine is visible or none are registered.
            if (range.Count == 0 || logics.Count == 0)
                return;
            for (int i = 0; i < logics.Count; i++)
            {
                var current = logics[i];
                // A machine on a tile that is not visible does not spread ice this move.
                if (!range.Contains(current.CurrentTile))
                    continue;
                List<Tile> neighbors = new List<Tile>(current.CurrentTile.Neighbors);
                for (int j = neighbors.Count - 1; j >= 0; j--)
                {
                    // Only tiles holding exactly one ball that is a normal bubble can receive ice.
                    if (neighbors[j].BallsInTile.Count != 1 || neighbors[j].GetMainBall() == null ||
                        neighbors[j].GetMainBall().MainType != BallObjectType.NORMAL_BUBBLE)
                    {
                        neighbors.RemoveAt(j);
                    }
                }
                // A machine with no suitable neighbor is skipped.
                if (neighbors.Count == 0)
                    continue;
                Tile rtile = neighbors[RandomManager.GetRandom(0, neighbors.Count)];
                // rtile and current are declared inside the loop, so each lambda keeps its own
                // target even when it runs later, after the animation.
                Action act = () =>
                {
                    GameGrid.CommonCreateBall(BallObjectType.ICE_FRONT, BallObjectColor.NON, rtile);
                    var effect = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
                    effect.transform.SetParent(current.GetUI().transform.parent);
                    effect.transform.position = rtile.GetWorldPosition();
                    effect.SetActive(true);
                };
                if (current.uiObject != null)
                    current.uiObject.StartCoroutine(current.uiObject.CreateIce(act, counter));
                else
                    act();
            }
        }
        public override void OnFall(CounterByReferance counter, int lowestY)
        {
            // A falling machine leaves the list, so it no longer places ice.
            if (logics.Contains(this))
                logics.Remove(this);
            base.OnFall(counter, lowestY);
        }
    }
}
