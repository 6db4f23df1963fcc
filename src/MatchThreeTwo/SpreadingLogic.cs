/*
 * Makes a spreading piece that, after each fall-down settles, may turn one neighbouring tile into
 * another spreading piece. Two static flags are shared by every instance. SpreadingManaged lets
 * only the first Spread call in a move do the work, and that call handles every spreading tile on
 * the board. SpreadingGotHit is set by any hit and blocks spreading for that move. Both flags
 * reset when the move finishes. Candidates are grouped by spread priority, one tile is picked at
 * random from the highest group, and the conversion is animated through SpreadingUI when a UI
 * exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class SpreadingLogic : PlayObjectBaseLogic
    {
        /// <summary>
        /// Set by the first Spread call in a move so the other instances skip; OnMoveFinish clears
        /// it.
        /// </summary>
        static bool SpreadingManaged = false;
        /// <summary>
        /// Set when any spreading piece is hit, which stops all spreading until the move finishes.
        /// </summary>
        static bool SpreadingGotHit = false;

        SpreadingUI spreadingUI;
        /// <summary>
        /// Subscribes to the move-finish and fall-down-finish events; OnDestroy must remove both.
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
        /// <summary>
        /// Returns false on every path, including when it does schedule a spread.
        /// </summary>
        public bool Spread(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (SpreadingGotHit == true)
                return false;

            if(SpreadingManaged == true)
                return false;

            if (ignoreCreationAndMove == true)
                return false;

            SpreadingManaged = true;
            List<Tile> allSpreadingTiles = Board.instance.GetTilesOfMainType(PlayObjectType.SPREADING);
            Dictionary<int, List<Tile>> allEligibleTilesToSpread = new Dictionary<int, List<Tile>>();
            // A fresh search stamp marks the neighbours seen in this pass without clearing old
            // marks, so a tile touching two spreading tiles is counted once.
            int currentSpreadIndex = ++Tile.SearchIndex;
            int maximumPriority = -1;

            for (int i = 0; i < allSpreadingTiles.Count; i++)             
            {
                List<Tile> aroundTiles = allSpreadingTiles[i].Neighbors;
                for (int ii = 0; ii < aroundTiles.Count; ii++)
                {
                    if (aroundTiles[ii].RecursiveSearchCounter == currentSpreadIndex)
                        continue;
                    aroundTiles[ii].RecursiveSearchCounter = currentSpreadIndex;
                    int p = aroundTiles[ii].GetSpreadPriority();

                    // Tiles with a negative priority can never receive the spread.
                    if (p < 0) continue;

                    if (!allEligibleTilesToSpread.ContainsKey(p))
                        allEligibleTilesToSpread.Add(p, new List<Tile>());

                    allEligibleTilesToSpread[p].Add(aroundTiles[ii]);

                    // Tracks the highest priority found. For example, priorities 0, 2 and 2 give a
                    // maximum of 2, and the random pick below chooses between those two tiles.
                    if(maximumPriority < p)
                        maximumPriority = p;
                }
            }

            // No eligible neighbour exists, so nothing spreads this move.
            if (maximumPriority == -1)
                return false;

            int optionIndex = RandomManager.GetRandom(0, allEligibleTilesToSpread[maximumPriority].Count);
            Tile spreadToTile = allEligibleTilesToSpread[maximumPriority][optionIndex];

            // Destroys whatever currently occupies the chosen tile, then creates a new spreading
            // object there; this runs now, or after the UI effect ends.
            System.Action spreadAction = () =>
            {
                PlayObjectBaseLogic toDestroy = spreadToTile.GetMainObject();
                if (toDestroy != null)
                    toDestroy.DestroySelfDisableEffect(true, true);
                PlayObjectBaseLogic newObject = Board.instance.CommonCreateNewPlayObject(spreadToTile, PlayObjectType.SPREADING, PlayObjectColor.NON, false, true, 0, false);
            };

            if (spreadingUI != null)
            {
                // The animation starts from a randomly chosen neighbouring spreading tile, so the
                // effect appears to come from an adjacent source.
                Vector3 createFromPosition = Vector3.zero;
                List<Tile> allNeighbours = spreadToTile.Neighbors;
                List<Tile> optionalSourceLocations = new List<Tile>();
                for (int i = 0; i < allNeighbours.Count; i++)
                {
                    PlayObjectBaseLogic neighbourObject = allNeighbours[i].GetMainObject();
                    if (neighbourObject != null && neighbourObject.MainType == PlayObjectType.SPREADING)
                        optionalSourceLocations.Add(allNeighbours[i]);
                }
                createFromPosition = optionalSourceLocations[RandomManager.GetRandom(0, optionalSourceLocations.Count)].transform.localPosition;
                spreadingUI.StartCoroutine(spreadingUI.Spread(createFromPosition, spreadToTile, spreadAction, counter));
            }
            else
            {
                spreadAction();
            }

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
        /// Flags the static hit so no spreading happens for the rest of this move.
        /// </summary>
        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            SpreadingGotHit = true;
            base.OnHit(hitter, counter, ignoreCreation);
        }
        /// <summary>
        /// Keeps the created UI so Spread can animate through it; without it, Spread applies the
        /// change at once.
        /// </summary>
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            spreadingUI = GameObject.Instantiate(PrefabsReferance.instance.Spreading).GetComponent<SpreadingUI>();
            return spreadingUI;
        }
    }
}
