/*
 * Defines the earth bomb, which explodes on hit and can be hit by neighbors. Every instance joins
 * a static list, and a single static handler runs when a move finishes. For each bomb flagged as
 * hit, that handler turns the adjacent tiles holding exactly one normal bubble into earth balls,
 * shows a creation effect on each, then destroys the bomb and drops it from the list. The work
 * runs after the UI's shake animation, or at once when there is no UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class EarthBombLogic : BallBaseLogic
    {
        /// <summary>
        /// Shared by all bombs; it is cleared only when OnCreate runs while staticEventManaged is
        /// false.
        /// </summary>
        public static List<EarthBombLogic> logics = new List<EarthBombLogic>();
        EarthBombUI uiObject;
        /// <summary>
        /// Keeps the static handler from being subscribed more than once across instances.
        /// </summary>
        public static bool staticEventManaged;
        /// <summary>
        /// Set in OnHit and read at the end of the move, so a bomb reacts only after being hit.
        /// </summary>
        bool hitted;
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override bool GetExplodeOnHit()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabReferance.instance.EARTH_BOMB).GetComponent<EarthBombUI>();
            return uiObject;
        }
        public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            hitted = true;
            base.OnHit(hitter, counter);
        }
        public override void OnCreate()
        {
            base.OnCreate();
            if (!staticEventManaged)
            {
                staticEventManaged = true;
                logics.Clear();
                // Only the first bomb created while the flag is false subscribes the shared static
                // handler.
                GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
            }
            logics.Add(this);
            objectLives = 10000;
        }
        static void OnMoveFinishEvent(CounterByReferance counter)
        {
            for (int i = 0; i < logics.Count; i++)
            {
                var current = logics[i];
                if (!current.hitted)
                    continue;
                // The copy lets the filter below remove entries without changing the tile's own
                // neighbor list.
                List<Tile> neighbors = new List<Tile>(current.CurrentTile.Neighbors);
                // Goes backwards so that RemoveAt does not shift entries that have not been
                // checked yet.
                for (int j = neighbors.Count - 1; j >= 0;j--)
                {
                    // Keeps only tiles holding exactly one ball whose main ball is a normal
                    // bubble.
                    if (neighbors[j].BallsInTile.Count != 1 || neighbors[j].GetMainBall() == null ||
                        neighbors[j].GetMainBall().MainType != BallObjectType.NORMAL_BUBBLE)
                    {
                        neighbors.RemoveAt(j);
                    }
                }
                // Declared inside the loop, so each lambda captures its own bomb and its own
                // neighbor list.
                Action act = () =>
                {
                    for (int j = 0; j < neighbors.Count; j++)
                    {
                        GameGrid.CommonCreateBall(BallObjectType.EARTH, BallObjectColor.NON, neighbors[j]);
                        var effect = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
                        effect.transform.SetParent(current.GetUI().transform.parent);
                        effect.transform.position = neighbors[j].GetWorldPosition();
                        effect.SetActive(true);
                    }
                    current.ForceDestroy(true, false);
                    logics.Remove(current);
                };
                // With a UI, the counter stays raised through the 0.8 s shake, and the conversion
                // runs after it.
                if (current.uiObject != null)
                    current.uiObject.StartCoroutine(current.uiObject.Explode(act, counter));
                else
                    act();
            }
        }
        public override void OnFall(CounterByReferance counter, int lowestY)
        {
            // A falling bomb leaves the list, so the move-finish handler no longer converts tiles
            // around it.
            if (logics.Contains(this))
                logics.Remove(this);
            base.OnFall(counter, lowestY);
        }

    }
}
