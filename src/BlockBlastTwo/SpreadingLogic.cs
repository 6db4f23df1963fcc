/*
 * Grows the spreading blocker onto one neighbouring tile after a move's fall-down finishes, unless
 * a spreading piece was hit during that move. Each instance registers Spread with the fall-down
 * hook and a flag reset with the move-finish event. Two static flags shared by all instances let
 * only the first Spread call of a move do work, and that call scans every spreading tile on the
 * board. The chosen tile's object is then replaced by a new spreading piece, either at once or
 * after SpreadingUI plays its effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;

namespace BlockBlastTwo
{
    public class SpreadingLogic : PlayObjectBaseLogic
    {
        /// <summary>
        /// Static, so a hit on any spreading piece blocks spreading for all of them until
        /// OnMoveFinish clears it.
        /// </summary>
        private static bool SpreadingGotHit = false;
        /// <summary>
        /// Set by the first Spread call of a move so the other instances skip; it is also cleared
        /// on move finish.
        /// </summary>
        private static bool SpreadingManaged;
        SpreadingUI spreadingUI;
        /// <summary>
        /// Registration happens in the constructor; OnDestroy removes both the event handler and
        /// the fall-down entry keyed by this instance.
        /// </summary>
        public SpreadingLogic()
        {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            GameHandler.instance.OnFallDownFinish.Add(this, Spread);
        }

        void OnMoveFinish()
        {
            SpreadingGotHit = false;
            SpreadingManaged = false;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            GameHandler.instance.OnFallDownFinish.Remove(this);
            base.OnDestroy(disableEvents);
        }
        
        public bool Spread(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (SpreadingGotHit || SpreadingManaged || ignoreCreationAndMove)
            {
                return false;
            }
            SpreadingManaged = true;
            List<Tile> tiles = Board.instance.GetTilesOfMainType(PlayObjectType.SPREADING);
            Dictionary<int, List<Tile>> potentialTilesToSpread = new Dictionary<int, List<Tile>>();
            // A fresh search index marks visited neighbours, so a tile next to several spreading
            // pieces is collected only once.
            int key = ++Tile.SearchIndex;
            int highestKey = -1;
            for (int i = 0; i < tiles.Count; i++)
            {
                List<Tile> neighbors = tiles[i].Neighbors;
                for (int j = 0; j < neighbors.Count; j++)
                {
                    if (neighbors[j].lastSearchIndex == key)
                    {
                        continue;
                    }
                    neighbors[j].lastSearchIndex = key;
                    // Tiles with a negative priority can't be spread to. The rest are grouped by
                    // priority and only the highest group is used. For example, priorities 0, 2
                    // and 2 give highestKey 2 and a random pick between the two priority-2 tiles.
                    int priority = neighbors[j].GetSpreadPriority();
                    if (priority < 0)
                    {
                        continue;
                    }
                    if (!potentialTilesToSpread.ContainsKey(priority))
                    {
                        potentialTilesToSpread.Add(priority, new List<Tile>());
                    }
                    potentialTilesToSpread[priority].Add(neighbors[j]);
                    highestKey = highestKey < priority ? priority : highestKey;
                }
            }
            if (highestKey == -1)
            {
                return false;
            }
            int RANDOMNUMBER = RandomManager.GetRandom(0, potentialTilesToSpread[highestKey].Count);
            Tile spreadToTile = potentialTilesToSpread[highestKey][RANDOMNUMBER];
            // The replacement destroys any existing main object on the target with its effects
            // disabled, then creates a colorless spreading piece there.
            Action spreadingLogicAction = () =>
            {
                PlayObjectBaseLogic alreadyExistance = spreadToTile.GetMainObject();
                if (alreadyExistance != null)
                {
                    alreadyExistance.DestroySelfDisableEffect(true, true);
                }
                PlayObjectBaseLogic newObject = Board.instance.CommonCreateNewPlayObject(
                    spreadToTile,
                    PlayObjectType.SPREADING,
                    PlayObjectColor.NON);
            };
            // With a UI the replacement waits for the effect to end. The effect's direction comes
            // from a randomly chosen neighbour of the target that already holds a spreading piece.
            if (spreadingUI != null)
            {
                Vector3 sourcePosition = Vector3.zero;
                List<Tile> realSpreadingFromTiles = spreadToTile.Neighbors;
                List<Tile> hasSpreadingNeighbor = new List<Tile>();
                for (int i = 0; i < realSpreadingFromTiles.Count; i++)
                {
                    var existPlayObject = realSpreadingFromTiles[i].GetMainObject();
                    if (existPlayObject != null && existPlayObject.MainType == PlayObjectType.SPREADING)
                    {
                        hasSpreadingNeighbor.Add(realSpreadingFromTiles[i]);
                    }
                }
                sourcePosition = hasSpreadingNeighbor[RandomManager.GetRandom(0, hasSpreadingNeighbor.Count)].transform.localPosition;

                spreadingUI.StartCoroutine(spreadingUI.Spread(sourcePosition, spreadToTile, spreadingLogicAction, counter));
            }
            else
            {
                spreadingLogicAction();
            }
            // Spread returns false on each path, including after a spread has been started.
            return false;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDown()
        {
            return false;
        }

        /// <summary>
        /// Setting the shared hit flag stops any spreading at the end of this move.
        /// </summary>
        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            SpreadingGotHit = true;
            base.OnHit(hitter, counter);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            spreadingUI = GameObject.Instantiate(PrefabsReferance.instance.Spreading).GetComponent<SpreadingUI>();
            return spreadingUI;
        }
    }
}
