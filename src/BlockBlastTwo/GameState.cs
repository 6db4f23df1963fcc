/*
 * Keeps in-memory snapshots of a match under string keys and restores them. SaveState walks every
 * tile of Board.instance.BoardTiles and records each play object's type, color, tile coordinates
 * and customID. It then copies score, moves used, the objectives' CreatedIndex, the three
 * RandomManager counters and each objective's counts. LoadState either re-injects only the
 * objective data, or clears the board, recreates every recorded object through
 * Board.instance.CommonCreateNewPlayObject and restores the rest. Objective data is matched back
 * by list position, so the live objective list must have the same order as at save time. Setting
 * TEST_SAVE or TEST_LOAD in the Inspector saves or loads TEST_KEY on the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    /// <summary>
    /// Plain holder that pairs an owner reference with a priority getter and a callback receiving a
    /// play object.
    /// </summary>
    public class PlayobjectDestroyedEvent
    {
        public object referance;
        public Func<int> getPriotiy;
        public Action<PlayObjectBaseLogic> action;

        public PlayobjectDestroyedEvent()
        {
        }
    }

    /// <summary>
    /// Plain holder like the one above, except the callback receives a shared CounterByReferance
    /// and a flag.
    /// </summary>
    public class BeforeFallDownEvent
    {
        public object referance;
        public Func<int> getPriotiy;
        public Action<CounterByReferance, bool> action;

        public BeforeFallDownEvent()
        {
        }
    }

    public class GameState : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awakened GameState is the one reached through this
        /// field.
        /// </summary>
        public static GameState instance;
        /// <summary>
        /// Snapshots live only in this dictionary and are lost when the component goes away.
        /// </summary>
        private Dictionary<string, GameStateData> savedStates = new Dictionary<string, GameStateData>();
        public string TEST_KEY;
        public bool TEST_SAVE;
        public bool TEST_LOAD;

        private void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // Each flag is cleared before acting, so one tick of the flag gives exactly one save
            // or load.
            if (TEST_SAVE)
            {
                TEST_SAVE = false;
                SaveState(TEST_KEY);
            }
            if (TEST_LOAD)
            {
                TEST_LOAD = false;
                LoadState(TEST_KEY, false);
            }
        }

        public void SaveState(string key)
        {
            // Saving under a key that already exists discards the old snapshot and builds a new
            // one.
            if (savedStates.ContainsKey(key))
            {
                savedStates.Remove(key);
            }

            savedStates.Add(key, new GameStateData());

            for (int i = 0; i < Board.instance.BoardTiles.Count;i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    Tile tile = Board.instance.BoardTiles[i][j];
                    // Every object in the tile is recorded, not just one, so stacked objects in a
                    // tile are recreated on load.
                    for (int z = 0; z < tile.ObjectsInTile.Count; z++)
                    {
                        PlayObjectBaseLogic item = tile.ObjectsInTile[z];
                        savedStates[key].GameObjectsDataList.Add(new GameObjectData(item));
                    }
                }
            }

            savedStates[key].ScoreMade = GameHandler.instance.ScoreMade;
            savedStates[key].MovesUsed = GameHandler.instance.MovesUsed;
            savedStates[key].CreatedIndex = LevelObjectives.instance.CreatedIndex;
            // Restoring these counters on load makes the random sequence after a load continue
            // from where it was at save time.
            savedStates[key].gameSeed = RandomManager.instance.gameRandomCounter;
            savedStates[key].boardSeed = RandomManager.instance.boardCreationRandomCounter;
            savedStates[key].botSeed = RandomManager.instance.botRandomCounter;

            for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count;i++)
            {
                savedStates[key].GameObjectivesDataList.Add(new GameObjectivesData(LevelObjectives.instance.AnalizedObjectives[i]));
            }
        }

        /// <summary>
        /// With onlyObjectives true only CreatedIndex and the objective counts come back; board,
        /// score, moves and random counters are left as they are.
        /// </summary>
        public void LoadState(string key, bool onlyObjectives = false)
        {
            // An unknown key logs an error and returns without changing any state.
            if (!savedStates.ContainsKey(key))
            {
                Debug.LogError("cannot load state, key : " + key + " doesnt exist");
                return;
            }

            if (onlyObjectives)
            {
                LevelObjectives.instance.CreatedIndex = savedStates[key].CreatedIndex;
                // The saved entry at index i is injected into the live objective at index i, so
                // the order must match the one used when saving.
                for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
                {
                    savedStates[key].GameObjectivesDataList[i].Inject(LevelObjectives.instance.AnalizedObjectives[i]);
                    // Called after Inject so it runs on the restored counts.
                    LevelObjectives.instance.AnalizedObjectives[i].OnCountChange();
                }
            }



            else
            {
                // The current objects are destroyed first so the recreated ones do not join
                // objects already in the tiles.
                ClearBoard();
                foreach (GameObjectData data in savedStates[key].GameObjectsDataList)
                {
                    Tile tile = Board.GetTile(data.tileIndexes.x, data.tileIndexes.y, false);
                    var created = Board.instance.CommonCreateNewPlayObject(tile, data.main, data.sub, true, true, data.customID, true);
                }

                GameHandler.instance.ScoreMade = savedStates[key].ScoreMade;
                GameHandler.instance.MovesUsed = savedStates[key].MovesUsed;
                // MovesUsed is set before the UI refresh so the displayed moves match the restored
                // value.
                GameHandler.instance.UpdateMovesUI();
                LevelObjectives.instance.CreatedIndex = savedStates[key].CreatedIndex;

                for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
                {
                    savedStates[key].GameObjectivesDataList[i].Inject(LevelObjectives.instance.AnalizedObjectives[i]);
                    LevelObjectives.instance.AnalizedObjectives[i].OnCountChange();
                }
                RandomManager.instance.gameRandomCounter = savedStates[key].gameSeed;
                RandomManager.instance.boardCreationRandomCounter = savedStates[key].boardSeed;
                RandomManager.instance.botRandomCounter = savedStates[key].botSeed;
            }
        }

        /// <summary>
        /// Destroys every object found in every tile through DestroySelfDisableEffect.
        /// </summary>
        void ClearBoard()
        {
            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    Tile tile = Board.instance.BoardTiles[i][j];
                    for (int z = 0; z < tile.ObjectsInTile.Count; z++)
                    {
                        PlayObjectBaseLogic item = tile.ObjectsInTile[z];
                        item.DestroySelfDisableEffect(true, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One snapshot: object records, objective counts, score, moves, CreatedIndex and the three
    /// random counters.
    /// </summary>
    class GameStateData
    {
        public List<GameObjectData> GameObjectsDataList = new List<GameObjectData>();
        public List<GameObjectivesData> GameObjectivesDataList = new List<GameObjectivesData>();
        public int ScoreMade;
        public int MovesUsed;
        public int CreatedIndex;
        public int gameSeed;
        public int boardSeed;
        public int botSeed;
    }

    /// <summary>
    /// What is needed to recreate one object: its type, color, tile x and y, and customID.
    /// </summary>
    class GameObjectData
    {
        public PlayObjectBaseLogic.PlayObjectType main;
        public PlayObjectBaseLogic.PlayObjectColor sub;
        public Vector2Int tileIndexes;
        public int customID;

        public GameObjectData(PlayObjectBaseLogic item)
        {
            main = item.MainType;
            sub = item.SubType;
            tileIndexes = new Vector2Int(item.CurrentTile.GetX(), item.CurrentTile.GetY());
            customID = item.customID;
        }
    }

    /// <summary>
    /// Copy of the four counters of one ObjectiveCalculater.
    /// </summary>
    class GameObjectivesData
    {
        int TotalCount;

        int CurrentCount;

        int CreatedCount;

        int LastCreatedCount;

        public GameObjectivesData(ObjectiveCalculater objective)
        {
            TotalCount = objective.TotalCount;
            CurrentCount = objective.CurrentCount;
            CreatedCount = objective.CreatedCount;
            LastCreatedCount = objective.LastCreatedCount;
        }

        public void Inject(ObjectiveCalculater objective)
        {
            objective.TotalCount = TotalCount;
            objective.CurrentCount = CurrentCount;
            objective.CreatedCount = CreatedCount;
            objective.LastCreatedCount = LastCreatedCount;
            // After all four counters are written back, CreatedCount survives only for TOY
            // objectives; every other type gets 0.
            if(objective.MainType == PlayObjectBaseLogic.PlayObjectType.TOY)
                objective.CreatedCount = CreatedCount;
            else
                objective.CreatedCount = 0;
        }
    }
}
