/*
 * A toy machine that is never destroyed and can be hit by neighbours; after it has taken three
 * hits, the next finished fall may swap a random board tile's main object for a new toy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ToyMachineLogic : PlayObjectBaseLogic
    {
        private int hitCount = 0;

        public override void OnCreate()
        {
            base.OnCreate();
            // A large lives count; GetNeverBeDestroyed below also returns true for this object.
            objectLives = 1000000;
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove,
            List<Tile> repeatHitTiles)
        {
            // Waits for three hits and skips passes flagged ignoreCreationAndMove; hitCount is
            // kept until a toy is actually made.
            if (ignoreCreationAndMove || hitCount < 3)
                return false;

            // Collects every column holding an object that can never be destroyed, this machine
            // included, so no toy is placed in such a column.
            List<int> trappedColumns = new List<int>();
            for (int x = 0; x < Board.instance.BoardTiles.Count; x++)
            {
                for (int y = 0; y < Board.instance.BoardTiles[x].Count; y++)
                {
                    Tile tile = Board.instance.BoardTiles[x][y];
                    for (int i = tile.ObjectsInTile.Count - 1; i >= 0; i--)
                    {
                        if (tile.ObjectsInTile[i].GetNeverBeDestroyed() &&
                            !trappedColumns.Contains(tile.GetX()))
                            trappedColumns.Add(tile.GetX());
                    }
                }
            }

            // Candidates are the tiles from GetTilesAllColors(true), minus trapped columns and
            // bottom spots, where ToyLogic would remove a toy after a fall.
            List<Tile> tiles = new List<Tile>(Board.instance.GetTilesAllColors(true));
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                if (trappedColumns.Contains(tiles[i].GetX()) ||
                    tiles[i].IsBottomSpot)
                    tiles.RemoveAt(i);
            }

            // With fewer than 8 candidates nothing happens and hitCount stays at 3 or more, so the
            // machine tries again after the next fall; otherwise the count restarts at 0.
            if (tiles.Count < 8)
                return false;
            else
                hitCount = 0;

            // Picks one candidate at random, destroys its main object and creates a colourless TOY
            // on that tile.
            int index = RandomManager.GetRandom(0, tiles.Count);
            Tile tile2 = tiles[index];

            tile2.GetMainObject().DestroySelfDisableEffect(true, true);
            Board.instance.CommonCreateNewPlayObject(tile2, PlayObjectType.TOY, PlayObjectColor.NON);

            return true;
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

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // Counts the hit for the three-hit threshold before the base hit handling runs.
            hitCount++;
            base.OnHit(hitter, counter);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.ToyMachine).GetComponent<PlayObjectBaseUI>();
        }
    }
}
