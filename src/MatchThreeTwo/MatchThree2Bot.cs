/*
 * Drives an automated player for the match-three game and records how often it wins each level. A
 * dedicated background thread runs queued actions one at a time from a shared ConcurrentQueue. The
 * GameHandler callbacks registered in StartBot feed that queue: a saved start state when the board
 * is built, a chosen move whenever clicks are allowed, and statistics on game over. Each level is
 * replayed a fixed number of times per colour count. Results are then logged and written to a
 * file, and the game scene is reloaded with fewer colours or the next level, carried over in
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MatchThreeTwo
{
    public class MatchThree2Bot : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awakened bot is the one other code reaches.
        /// </summary>
        public static MatchThree2Bot instance;
        /// <summary>
        /// The background worker; setting this to null is what ends ThreadLoop, since the loop
        /// tests it on every pass.
        /// </summary>
        private System.Threading.Thread thread;
        /// <summary>
        /// Work handed to the bot thread; callbacks enqueue lambdas here so game logic runs in
        /// order on that thread rather than inside the caller.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<Action> threadActions = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        /// <summary>
        /// Statistics per level number, created on the first game over for that level and kept for
        /// the life of this component.
        /// </summary>
        private Dictionary<int, LevelPlayedData> LevelsData = new Dictionary<int, LevelPlayedData>();
        /// <summary>
        /// Remaining replays per colour count, indexed by MaxColor minus 4, so only 4, 5 and 6
        /// colours are valid.
        /// </summary>
        private int[] times;
        /// <summary>
        /// Starting value for each times slot; with 2, a colour count is played three times after
        /// boosts (2→1 restart, 1→0 restart, 0 report).
        /// </summary>
        private int maxtimes = 2;
        public List<BotChoice> choicesRoots = new List<BotChoice>();

        /// <summary>
        /// A node in a tree of tried moves: parent and childs link the tree, the two indexes name
        /// the hint and its tile, and saveGameStateID tags the saved board state the node belongs
        /// to.
        /// </summary>
        public class BotChoice
        {
            public enum ChoiseResult
            {
                NON,
                WIN,
                LOSE
            }

            /// <summary>
            /// Shared across all nodes, so any counting done with it is global rather than per
            /// tree.
            /// </summary>
            public static int GameStateIDs = 0;
            public List<BotChoice> childs = new List<BotChoice>();
            public BotChoice parent;
            public int hintIndex;
            public int hintTileIndex;
            public ChoiseResult choiseResult;
            public bool played;
            public int saveGameStateID;  

            public BotChoice(int hintIndex, int hintTileIndex, BotChoice parent, int saveGameStateID)
            {
                this.hintIndex = hintIndex;
                this.hintTileIndex = hintTileIndex;
                this.parent = parent;
                this.saveGameStateID = saveGameStateID;
            }
        }

        /// <summary>
        /// Running totals for one level; averages are derived on demand, and the int.MaxValue and
        /// -1 defaults mark extremes that have no sample yet.
        /// </summary>
        public class LevelPlayedData
        {
            public int levelID;
            public int playsAmount;
            public int wins;
            public int loses;
            public int totalScoreAfterBoosts;
            public int totalScoreBeforeBoosts;
            public int totalMoves;
            /// <summary>
            /// Starts at -1 so it differs from playsAmount (0) before any play is counted.
            /// </summary>
            public int playsAmountBoostsCounter = -1;
            public int lowestMoves = int.MaxValue;
            public int highestMoves = -1;
            public int lowestScore = int.MaxValue;
            public int highestScore = -1;

            /// <summary>
            /// Averages over wins only, with integer division: a total of 2500 over 3 wins gives
            /// 833; no wins gives 0.
            /// </summary>
            public int GetAvarageScoreAfterBoosts()
            {
                if (wins == 0)
                    return 0;
                return totalScoreAfterBoosts / wins;
            }
            public int GetAvarageScoreBeforeBoosts()
            {
                if (wins == 0)
                    return 0;
                return totalScoreBeforeBoosts / wins;
            }
            public int GetAvarageMoves()
            {
                if (wins == 0)
                    return 0;
                return totalMoves / wins;
            }
            /// <summary>
            /// Integer quotient, so 5 loses and 2 wins gives 2, and fewer loses than wins gives 0.
            /// </summary>
            public int GetLoseRatio()
            {
                if (wins == 0)
                    return 0;
                return loses / wins;
            }
            public int GetWinRatio()
            {
                return wins / playsAmount;
            }
        }

        /// <summary>
        /// Outcome of one game: result, moves, score and colour count, plus how much of each
        /// objective was collected.
        /// </summary>
        public class ObjectivesGameData
        {
            public bool win;
            public int moves;
            public int score;
            public int colors;
            public List<ObjectiveCollectedData> objectivesDatas = new List<ObjectiveCollectedData>();
        }

        public class ObjectiveCollectedData
        {
            public MainAndSub Types;
            public int collected;

            /// <summary>
            /// Serialises to keys m, s and c, each holding the number as a string, e.g. Main 3, Sub
            /// 1, collected 12 gives m "3", s "1", c "12".
            /// </summary>
            public JSONClass ToJson()
            {
                JSONClass ret = new JSONClass();
                ret["m"] = ((int)Types.Main).ToString();
                ret["s"] = ((int)Types.Sub).ToString();
                ret["c"] = collected.ToString();
                return ret;
            }
        }

        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The body is empty, so every Log call in this class discards its text.
        /// </summary>
        public static void Log(string s)
        {
        }

        /// <summary>
        /// The null check keeps a second Start from spawning another worker; IsBackground lets the
        /// process exit without waiting for the loop.
        /// </summary>
        void Start()
        {
            if (thread != null) return;
            thread = new Thread(new ThreadStart(this.ThreadLoop));
            thread.IsBackground = true;
            thread.Start();
            Log("Thread Started");
        }

        /// <summary>
        /// Clearing the field makes ThreadLoop's while condition fail on its next pass, which stops
        /// the thread.
        /// </summary>
        private void OnDisable()
        {
            if(thread != null)
                thread = null;
        }

        /// <summary>
        /// Busy loop: each pass runs at most one queued action, then, in logic-only mode, pumps
        /// TasksManager from this thread. It yields for 1 ms once every 1001 passes.
        /// </summary>
        private void ThreadLoop()
        {
            int counter = 0;
            while (thread != null)
            {
                if (threadActions.Count > 0)
                {
                    // TryDequeue can still fail if the queue empties between the Count check and
                    // the dequeue, so the action runs only on success.
                    Action next; if (threadActions.TryDequeue(out next)) next.Invoke();
                }

                if (GameHandler.instance.OnlyLogic)
                    TasksManager.instance.ManagedUpdate();

                counter++;
                if (counter > 1000)
                {
                    counter = 0;
                    Thread.Sleep(1);
                }
                    
            }
        }

        /// <summary>
        /// Entry point for a bot session; it must be called before any game callbacks arrive,
        /// because it subscribes the handlers and loads the level JSON.
        /// </summary>
        public void StartBot(bool onlyLogic)
        {
            Log("StartBot");
            GameHandler.instance.BotActive = true;
            GameHandler.instance.OnlyLogic = onlyLogic;

            // Subscribed with +=, so calling StartBot again on the same GameHandler adds the
            // handlers a second time.
            GameHandler.instance.OnGameOver += GameOver;
            GameHandler.instance.OnCanClick += CanPlayMove;
            GameHandler.instance.OnCreateGameFinish += OnCreateGameFinish;

            // Zero means a fresh session; 3 is also reset to 6, so the colour count stays within 4
            // to 6 for the times array.
            if (maxColors == 0 || maxColors == 3)
                maxColors = 6;

            if (sLevel == 0)
                sLevel = 6;

            // ReadFile signals a missing level with the text "null"; the loop scans upward from
            // sLevel until a level file exists or 460 is passed.
            string txt = "null";
            while (txt == "null" && sLevel <= 460)
            {
                GameHandler.LevelNumber = sLevel;
                var file = string.Empty;
                txt = SaveAndReadFromFile.ReadFile(GameHandler.LevelNumber, Application.dataPath + "/JsonMatchThreeTwo/", file);
                if (txt == "null")
                {
                    sLevel++;
                }
            }


            if (txt == "null")
            {
                Debug.LogError("no more levels " + sLevel);
                return;
            }

            // The colour rule in the loaded JSON and MaxColor are overwritten together, so the
            // board uses the bot's colour count rather than the file's.
            GameHandler.instance.ReadLevelJson(txt);
            GameHandler.LevelJson["rules"]["colors"] = maxColors.ToString();
            GameHandler.instance.MaxColor = maxColors;
            // One slot for each of 4, 5 and 6 colours, each refilled on every StartBot.
            times = new int[3];
            times[0] = maxtimes;
            times[1] = maxtimes;
            times[2] = maxtimes;
            SetSeed();
        }

        /// <summary>
        /// Throws IndexOutOfRange if MaxColor is outside 4 to 6.
        /// </summary>
        int getTimes()
        {
            return times[GameHandler.instance.MaxColor - 4];
        }

        /// <summary>
        /// Queued so seeding happens on the bot thread; the seed is the remaining replay count
        /// times 10000 (20000, 10000, then 0), so each replay of a colour count starts from
        /// different randomness.
        /// </summary>
        void SetSeed()
        {
            threadActions.Enqueue(() =>
            {
                RandomManager.Init(getTimes() * 10000, getTimes() * 10000, getTimes() * 10000);
            });
        }

        /// <summary>
        /// Saves the freshly built board as "bot_start", the snapshot RestartGame reloads for every
        /// replay.
        /// </summary>
        public void OnCreateGameFinish()
        {
            Log("OnCreateGameFinish");
            threadActions.Enqueue(() =>
            {
                GameState.instance.SaveState("bot_start");
            });
        }

        /// <summary>
        /// Runs on the bot thread: gathers every hint, picks one, and plays it by simulating a
        /// touch on the move tile followed by a drag onto the center tile.
        /// </summary>
        public void CanPlayMove()
        {
            threadActions.Enqueue(() =>
            {
                Log("CanPlayMoveTask " + (MenuPanel.CurrentlyIn != null) + " a ");
                var allHints = GameHandler.instance.GetAllHints();
                Log("CanPlayMoveTask " + allHints.Count + " b ");
                var hintToPlay = GetHintToPlay(allHints);
                Log("CanPlayMoveTask " + (MenuPanel.CurrentlyIn != null) + " c ");

                // Any missing piece abandons this turn without a move.
                if (hintToPlay == null || hintToPlay.move == null || hintToPlay.center == null 
                    || hintToPlay.move.GetTouchableObject(true) == null || hintToPlay.center.GetTouchableObject(true) == null)
                {
                    Log("CanPlayMoveTask error");
                    return;
                }
                GameHandler.instance.OnTouchDownTile(hintToPlay.move);
                GameHandler.instance.OnTouchMoveTile(hintToPlay.center);
            });
        }

        /// <summary>
        /// Static so the colour count and level survive the scene reload at the end of GameOver,
        /// when a new bot instance takes over.
        /// </summary>
        private static int maxColors = 0;
        private static int sLevel = 0;
        /// <summary>
        /// Updates the level statistics on the bot thread, then either replays or reports. Only
        /// afterBoosts results count as plays, wins and loses. While the slot for the current
        /// colour count is above zero it is decremented and the game restarts; at zero the results
        /// are logged, saved and the next configuration is chosen.
        /// </summary>
        public void GameOver(bool win, bool afterBoosts)
        {
            Log("GameOver");
            threadActions.Enqueue(() =>
            {
                var score = GameHandler.instance.ScoreMade;
                var moves = GameHandler.instance.MovesUsed;

                // First result for this level creates its record and stamps the level id.
                if (!LevelsData.ContainsKey(GameHandler.LevelNumber))
                {
                    LevelsData.Add(GameHandler.LevelNumber, new LevelPlayedData());
                    LevelsData[GameHandler.LevelNumber].levelID = GameHandler.LevelNumber;
                }

                var levelData = LevelsData[GameHandler.LevelNumber];

                //only update once after the first win that needs boosts
                if (win && !afterBoosts && levelData.playsAmountBoostsCounter != levelData.playsAmount)
                {
                    // Move figures and the before-boost score total are added here, only for a win
                    // that still came before boosts.
                    levelData.playsAmount = levelData.playsAmountBoostsCounter;
                    levelData.totalScoreBeforeBoosts += score;
                    levelData.totalMoves += moves;
                    levelData.lowestMoves = moves < levelData.lowestMoves ? moves : levelData.lowestMoves;
                    levelData.highestMoves = moves > levelData.highestMoves ? moves : levelData.highestMoves;
                }

                if (afterBoosts)
                {
                    //counter develops only in afterboosts mode
                    levelData.playsAmount++;

                    if (win)
                    {
                        ++levelData.wins;
                        levelData.totalScoreAfterBoosts += score;
                        levelData.lowestScore = score < levelData.lowestScore ? score : levelData.lowestScore;
                        levelData.highestScore = score > levelData.highestScore ? score : levelData.highestScore;
                    }
                    else
                    {
                        ++levelData.loses;
                    }
                }

                // getTimes is read after this game was counted, so the decrement here decides
                // whether another replay follows.
                if (getTimes() > 0 && afterBoosts)
                {
                    times[GameHandler.instance.MaxColor - 4]--;
                    RestartGame();
                }
                else if (getTimes() == 0 && afterBoosts)
                {
                    // Builds one line per analysed objective: type, total count and current count.
                    string objstr = string.Empty;
                    for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
                    {
                        var obj = LevelObjectives.instance.AnalizedObjectives[i];
                        objstr += "objective : "+ obj.MainType + " " + obj.TotalCount + " " + obj.CurrentCount + "\n";
                    }
                    Debug.Log("Level " + GameHandler.LevelNumber + 
                        " | colors : " + GameHandler.instance.MaxColor +
                        " | wins : " + levelData.wins +
                        " | loses : " + levelData.loses +
                        "\nHscore : " + levelData.highestScore +
                        " | Lscore : " + levelData.lowestScore +
                        " | Ascore : " + levelData.GetAvarageScoreAfterBoosts() +
                        "\nHmoves : " + levelData.highestMoves +
                        " | Lmoves : " + levelData.lowestMoves +
                        " | Amoves : " + levelData.GetAvarageMoves()
                        + "\n"+objstr
                        );

                    // Captured now so the file is named for this level even if LevelNumber changes
                    // before the task runs.
                    int level = GameHandler.LevelNumber;
                    TasksManager.CreateTask(true).AddAction(() =>
                    {
                        // Suffix for the output file by colour count; it stays "_4" unless
                        // MaxColor is 5 or 6.
                        string boostLevel = "_4";
                        if (GameHandler.instance.MaxColor == 4)
                        {
                            boostLevel = "_4";
                        }
                        if (GameHandler.instance.MaxColor == 5)
                        {
                            boostLevel = "_5";
                        }
                        if (GameHandler.instance.MaxColor == 6)
                        {
                            boostLevel = "_6";
                        }
                        JSONClass dataJson = new JSONClass();
                        dataJson.Add("wins", levelData.wins.ToString());
                        dataJson.Add("loses", levelData.loses.ToString());
                        dataJson.Add("Hscore", levelData.highestScore.ToString());
                        dataJson.Add("Lscore", levelData.lowestScore.ToString());
                        dataJson.Add("Ascore", levelData.GetAvarageScoreAfterBoosts().ToString());
                        dataJson.Add("Hmoves", levelData.highestMoves.ToString());
                        dataJson.Add("Lmoves", levelData.lowestMoves.ToString());
                        dataJson.Add("Amoves", levelData.GetAvarageMoves().ToString());
                        dataJson.Add("colors", GameHandler.instance.MaxColor.ToString());
                        SaveAndReadFromFile.instance.WritingToFile(level.ToString(), dataJson.ToString(), SaveAndReadFromFile.GetRootProjectPath() + "/bot_data/a/", boostLevel);
                    });
                    // With more than 4 colours and no wins, the same level is retried with one
                    // colour fewer; otherwise colours reset to 6 and the next level is chosen.
                    // Example: 6 colours and 0 wins gives 5, then the scene reloads and StartBot
                    // uses 5.
                    TasksManager.CreateTask(true).AddAction(() =>
                    {
                        if (GameHandler.instance.MaxColor > 4 && levelData.wins < 1)
                        {
                            maxColors--;
                        }
                        else
                        {
                            maxColors = 6;
                            sLevel++;
                        }

                        SceneManager.LoadScene(OverRideEvents.instance.GetGameSceneName());
                    });
                }
            });
        }

        /// <summary>
        /// Rebuilds the board from the "bot_start" snapshot and then triggers OnMoveFinish, which
        /// leads to the next CanPlayMove.
        /// </summary>
        private void RestartGame()
        {
            Log("RestartGame "+ getTimes());

            threadActions.Enqueue(() =>
            {
                // Loads the snapshot in two calls, false before Create and true after, with
                // seeding queued in between.
                System.Action boardAction = new Action(() =>
                {
                    GameState.instance.LoadState("bot_start", false);
                    GameHandler.instance.CanClick = true;
                    SetSeed();
                    Board.instance.Create();
                    GameState.instance.LoadState("bot_start", true);
                });

                System.Action botPlayAction = new Action(() =>
                {
                    GameHandler.instance.OnMoveFinish();
                });

                // In logic-only mode both steps run at once on the bot thread; otherwise the
                // rebuild runs as a TasksManager task, and a later task queues the move trigger
                // back onto the bot thread.
                if(GameHandler.instance.OnlyLogic)
                {
                    boardAction.Invoke();
                    botPlayAction.Invoke();
                }
                else
                {
                    TasksManager.CreateTask(true).AddAction(() =>
                    {
                        boardAction.Invoke();
                        TasksManager.CreateTask(true).AddAction(() =>
                        {
                            threadActions.Enqueue(() =>
                            {
                                botPlayAction.Invoke();
                            });
                        });
                    });
                }
            });
        }

        /// <summary>
        /// Flattens the per-colour hint lists, scores every hint, and picks one. The pick is
        /// weighted by a roll: below 5 takes the best strategy score, 5 to 7 takes the most hitable
        /// tiles, anything else a uniformly random hint. Returns null when there are no hints.
        /// </summary>
        private Hint GetHintToPlay(Dictionary<int, List<Hint>> hints)
        {
            List<Hint> hintList = new List<Hint>();
            foreach (int hintsColor in hints.Keys)
            {
                hintList.AddRange(hints[hintsColor]);
            }
            if (hintList.Count == 0)
                return null;

#region strategy feature scoring
            
                // Incremented once per decision, before any simulated hits.
                PlayObjectBaseLogic.FakeHitCount++;

            Log("GetHintToPlay 1 ");
                // Toy positions are collected once per decision and reused for every hint.
                List<Vector2Int> toyTilesIndexes = GetBringDownTileIndexes();

                Dictionary<int, List<int>> hintsByStartegyScore = new Dictionary<int, List<int>>();
                Dictionary<int, List<int>> hintsByHitableScore = new Dictionary<int, List<int>>();

                for (int i = 0; i < hintList.Count; i++)
                {
                    //calc strategy score

                    //1. fake switch move and center
                    List<Tile> tilesToHit = new List<Tile>();
                    tilesToHit.AddRange(hintList[i].members);
                    tilesToHit.Add(hintList[i].center);

                    // The two main objects are swapped tiles so that the hitable search sees the
                    // board as it would be after the move; they are swapped back after scoring.
                    var moveObject = hintList[i].move.GetMainObject();
                    var centerObject = hintList[i].center.GetMainObject();

                    moveObject.SetTile(hintList[i].center);
                    centerObject.SetTile(hintList[i].move);

                    //2. counters: toy fall, progress, hitable tiles
                    int beneficialToyfallStrategyCounter = 0;
                    int progressStrategyCounter = 0;
                    int hitableTilesCounter = 0;

                    // One search index per hint means a tile reached from several tiles of the
                    // same hint is counted only once.
                    Tile.SearchIndex++;
                    for (int j = 0; j < tilesToHit.Count; j++)
                    {
                        //3. get all hitables for every tile (recursive function)
                        var allHitableTilesFromThisTile = new List<Tile>();
                        // Every tile reachable through chains of hitable tiles is added, including
                        // the starting tile.
                        PopulateHintHitableTiles(tilesToHit[j], allHitableTilesFromThisTile);
                        hitableTilesCounter += allHitableTilesFromThisTile.Count;
                        for (int k = 0; k < allHitableTilesFromThisTile.Count; k++)
                        {
                            progressStrategyCounter += allHitableTilesFromThisTile[k].GetIsProgressObjectiveCompletion()[0];

                            //4. check if tile is below a toy that will fall by this hit
                            for (int l = 0; l < toyTilesIndexes.Count; l++)
                            {
                                // A hit tile counts toward toy fall if it shares a column with a
                                // toy and has a smaller y; the break stops one tile from scoring
                                // twice under stacked toys.
                                bool sameX = allHitableTilesFromThisTile[k].GetX() == toyTilesIndexes[l].x;
                                bool bottomTile = allHitableTilesFromThisTile[k].GetY() < toyTilesIndexes[l].y;
                                if (sameX && bottomTile)
                                {
                                    beneficialToyfallStrategyCounter += 1;
                                    break;
                                }
                            }
                        }
                    }

                    //reset object
                    moveObject.SetTile(hintList[i].move);
                    // Restores both objects to their original tiles so the board is unchanged for
                    // the next hint and the real move.
                    centerObject.SetTile(hintList[i].center);

                    // Strategy score is objective progress plus toy fall; hitable count is scored
                    // separately.
                    int finalScore = progressStrategyCounter + beneficialToyfallStrategyCounter;

                    //at this stage we have final score for this tile, we will arrange a dictionary from every
                    //final score, then we will sort by highest score and return the moves with the highest final score

                    //strategy index
                    if (!hintsByStartegyScore.ContainsKey(finalScore))
                    {
                        hintsByStartegyScore.Add(finalScore, new List<int>());
                    }
                    hintsByStartegyScore[finalScore].Add(i);

                    //hitable index
                    if (!hintsByHitableScore.ContainsKey(hitableTilesCounter))
                    {
                        hintsByHitableScore.Add(hitableTilesCounter, new List<int>());
                    }
                    hintsByHitableScore[hitableTilesCounter].Add(i);
                }


                Log("GetHintToPlay 2 ");
                //handle strategy 
                int bestScore = -1;
                // Dictionary keys come in no sorted order, so the loop keeps the highest key seen
                // and draws a random index from its list each time it improves.
                int bestIndex = 0;
                foreach (int score in hintsByStartegyScore.Keys)
                {
                    if (score > bestScore)
                    {
                        bestScore = score;
                        bestIndex = hintsByStartegyScore[score][RandomManager.GetBotRandom(0, hintsByStartegyScore[score].Count)];
                    }
                }
                
                Log("GetHintToPlay 3 ");
        //handle hitable
        int bestScore2 = -1;
                int bestIndex2 = 0;
                foreach (int score in hintsByHitableScore.Keys)
                {
                    if (score > bestScore2)
                    {
                        bestScore2 = score;
                        bestIndex2 = hintsByHitableScore[score][RandomManager.GetBotRandom(0, hintsByHitableScore[score].Count)];
                    }
                }

                Log("GetHintToPlay 4 ");
        //move choise by random
        int x = RandomManager.GetBotRandom(0, 10);
                // a, b and c split the roll into the three pick strategies described above.
                bool a = x < 5;
                bool b = !a && x < 8;
                bool c = !a && !b;
                var ret = a ? hintList[bestIndex] : (b ? hintList[bestIndex2] : hintList[RandomManager.GetBotRandom(0, hintList.Count)]);

            Log("GetHintToPlay 5 ");
                return ret;
            

#endregion
        }

        /// <summary>
        /// Depth-first walk over GetHitableTiles; stamping each tile with the current SearchIndex
        /// before recursing keeps cycles from looping and tiles from repeating.
        /// </summary>
        private void PopulateHintHitableTiles(Tile tile, List<Tile> allHitableTiles)
        {
            if (tile.RecursiveSearchCounter != Tile.SearchIndex)
            {
                tile.RecursiveSearchCounter = Tile.SearchIndex;
                allHitableTiles.Add(tile);
                var tiles = tile.GetHitableTiles(9999);
                for (int j = 0; j < tiles.Count; j++)
                {
                    PopulateHintHitableTiles(tiles[j], allHitableTiles);
                }
            }
        }

        /// <summary>
        /// Returns the board indexes (i, j) of tiles holding a TOY object; a tile holding several
        /// toys appears once per toy, and null tiles are skipped.
        /// </summary>
        private List<Vector2Int> GetBringDownTileIndexes()
        {
            List<Vector2Int> ret = new List<Vector2Int>();
            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    Tile tile = Board.GetTile(i, j, true);
                    if (tile == null) continue;
                    for (int b = 0; b < tile.ObjectsInTile.Count; b++)
                    {
                        if (tile.ObjectsInTile[b].MainType == PlayObjectBaseLogic.PlayObjectType.TOY)
                        {
                            ret.Add(new Vector2Int(i, j));
                        }
                    }

                }
            }
            return ret;
        }
    }
}
