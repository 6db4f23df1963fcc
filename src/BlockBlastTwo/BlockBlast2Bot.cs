/*
 * Runs an automated player that plays levels over and over from a background thread and writes
 * per-level win, score and move statistics to files. StartBot loads a level and subscribes to
 * GameHandler events. Those events, and the restarts that follow, queue work on threadActions,
 * which ThreadLoop runs one item at a time. Each board is saved as "bot_start" and reloaded for
 * every replay. Once a color count's run budget is spent, results are written and the scene is
 * reloaded, either with one color fewer or on the next level. The static maxColors and sLevel
 * carry that progress across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace BlockBlastTwo {
    public class BlockBlast2Bot : MonoBehaviour {
        public static BlockBlast2Bot instance;

        private Thread thread;
        public List<BotChoice> choicesRoots = new List<BotChoice>();
        /// <summary>
        /// Remaining replays for each color count, indexed by MaxColor minus 3, so colors 3, 4 and
        /// 5 use slots 0, 1 and 2.
        /// </summary>
        private int[] times;

        /// <summary>
        /// Statistics per level number, built up across replays of that level.
        /// </summary>
        private Dictionary<int, LevelPlayedData> LevelsData = new Dictionary<int, LevelPlayedData>();
        private int maxtimes = 20;
        public void Awake() {
            instance = this;
        }


        public class BotChoice {
            public enum ChoiseResult {
                NON,
                WIN,
                LOSE
            }

            public static int GameStateIDs;

            public BotChoice parent;
            public List<BotChoice> childs = new List<BotChoice>();
            public int hintIndex;
            public int hintTileIndex;
            public ChoiseResult choiseResult;
            public bool played;
            public int saveGameStateID;

            public BotChoice(int hintIndex, int hintTileIndex, BotChoice parent, int saveGameStateID) {
                this.hintIndex = hintIndex;
                this.hintTileIndex = hintTileIndex;
                this.parent = parent;
                this.saveGameStateID = saveGameStateID;
            }
        }

        /// <summary>
        /// Work handed to the background thread; ThreadLoop dequeues and runs one action per pass,
        /// in queue order.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentQueue<Action> threadActions = new System.Collections.Concurrent.ConcurrentQueue<Action>();

        public static void Log(string s) {
        }

        /// <summary>
        /// Starts the worker thread only once; as a background thread it does not keep the process
        /// alive.
        /// </summary>
        private void Start() {
            if (thread != null) {
                return;
            }

            thread = new Thread(() => ThreadLoop());
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Clearing the field is the stop signal: ThreadLoop checks it on each pass and exits.
        /// </summary>
        void OnDisable() {
            if (thread != null) {
                thread = null;
            }
        }

        /// <summary>
        /// Spins while the thread field is set. With OnlyLogic on, it also drives TasksManager from
        /// this thread. It sleeps 1 ms after every 1001 passes to give up the CPU.
        /// </summary>
        void ThreadLoop() {
            int a = 0;
            while (thread != null) {
                if (threadActions.Count > 0) {
                    Action next; if (threadActions.TryDequeue(out next)) next.Invoke();
                }


                if (GameHandler.instance.OnlyLogic) {
                    TasksManager.instance.ManagedUpdate();
                }

                a++;
                if (a > 1000) {
                    a = 0;
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// The event subscriptions must be in place before play begins, since every later bot step
        /// starts from GameOver, CanPlayMove or OnCreateGameFinish.
        /// </summary>
        public void StartBot(bool onlyLogic) {
            Log("StartBot");
            GameHandler.instance.BotActive = true;
            GameHandler.instance.OnlyLogic = onlyLogic;
            GameHandler.instance.OnGameOver += GameOver;
            GameHandler.instance.OnCanClick += CanPlayMove;
            GameHandler.instance.OnCreateGameFinish += OnCreateGameFinish;

            // A color count of 0 (never set) or 2 falls back to 5, the highest count the times
            // array covers.
            if (maxColors == 0 || maxColors == 2) {
                maxColors = 5;
            }
            if (sLevel == 0) {
                sLevel = 1;
            }

            String level = "null";
            // Skips levels whose file read returns the text "null", stopping after 460.
            while (level == "null" && sLevel <= 460) {

                GameHandler.LevelNumber = sLevel;

                string l = string.Empty;
               
                    level = SaveAndReadFromFile.ReadFile(GameHandler.LevelNumber, Application.dataPath + "/JsonToyBlastTwo/d/", l);

                if (level == "null") {
                    sLevel++;
                }
            }

            if (level == "null") {
                UnityEngine.Debug.LogError("no more levels " + sLevel);
                return;
            }


            GameHandler.instance.ReadLevelJson(level);
            // Overwrites the level's color rule so the board is built with the bot's current color
            // count.
            GameHandler.LevelJson["rules"]["colors"] = maxColors.ToString();
            GameHandler.instance.MaxColor = maxColors;
            times = new int[] {maxtimes, maxtimes, maxtimes};

         
            SetSeed();
        }

        int getTimes() {
            // Remaining replays for the current color count; MaxColor must be 3, 4 or 5 for a
            // valid index.
            return times[GameHandler.instance.MaxColor - 3];
        }

        static int maxColors;
        static int sLevel;

        void SetSeed() {
            // Seeds all three random streams from the remaining replay count, so each replay gets
            // its own fixed seed; for example, 20 remaining gives 200000.
            threadActions.Enqueue(() => { RandomManager.Init(getTimes() * 10000, getTimes() * 10000, getTimes() * 10000); });
        }

    

        #region blue_offline_bot

        #region events

        public void OnCreateGameFinish() {
            Log("OnCreateGameFinish");
            // Saves the freshly created board as "bot_start", the snapshot RestartGame restores
            // for each replay.
            threadActions.Enqueue(() => { GameState.instance.SaveState("bot_start"); });
        }

        /// <summary>
        /// On each chance to move, picks a hint group, keeps the tiles that have a touchable
        /// object, and taps one of them at random.
        /// </summary>
        public void CanPlayMove() {
            threadActions.Enqueue(() => {
                Log("CanPlayMoveTask");

                //calculate best possible moves

                List<List<Tile>> hints = GameHandler.instance.GetAllHints();
                var potentialChoices = GetHintToPlay(hints);
               
                //play a move
                List<Tile> validHints = new List<Tile>();
                 for (int i = 0; i < potentialChoices.Count; i++) {
                    if (potentialChoices[i].GetTouchableObject(true) != null) {
                        validHints.Add(potentialChoices[i]);
                    }
                }
                 int rndIndex = RandomManager.GetBotRandom(0, validHints.Count);
                 Tile tileToPlay = validHints[rndIndex];
                 GameHandler.instance.OnTouchUpTile(tileToPlay);
            });
        }

        /// <summary>
        /// Stats are recorded on the bot thread. Only calls with afterBoosts set count as plays,
        /// update win or loss totals and use up the replay budget.
        /// </summary>
        public void GameOver(bool win, bool afterBoosts) {
            Log("GameOver");
            threadActions.Enqueue(() => {
                int score = GameHandler.instance.ScoreMade;
                int moves = GameHandler.instance.MovesUsed;


                if (!LevelsData.ContainsKey(GameHandler.LevelNumber)) {
                    LevelsData.Add(GameHandler.LevelNumber, new LevelPlayedData());
                    LevelsData[GameHandler.LevelNumber].levelID = GameHandler.LevelNumber;
                }

                var levelData = LevelsData[GameHandler.LevelNumber];

                // Adds the before-boost score and move stats only for a win reported before
                // boosts, when the two play counters differ; playsAmount is then set to the boost
                // counter.
                if (win && !afterBoosts && levelData.playsAmountBoostsCounter != levelData.playsAmount) {
                    levelData.playsAmount = levelData.playsAmountBoostsCounter;
                    levelData.totalScoreBeforeBoosts += score;
                    levelData.totalMoves += moves;
                    levelData.lowestMoves = moves < levelData.lowestMoves ? moves : levelData.lowestMoves;
                    levelData.highestMoves = moves > levelData.highestMoves ? moves : levelData.highestMoves;
                }

                if (afterBoosts) {
                    levelData.playsAmount++;
                    if (win) {
                        levelData.wins++;

                        levelData.totalScoreAfterBoosts += score;
                        levelData.lowestScore = score < levelData.lowestScore ? score : levelData.lowestScore;
                        levelData.highestScore =
                            score > levelData.highestScore ? score : levelData.highestScore;
                    }
                    else {
                        levelData.loses++;
                    }
                }

        

                // With 20 starting replays, the first 20 finished plays each decrement and
                // restart. The 21st, arriving at 0, logs and writes the report.
                if (getTimes() > 0  && afterBoosts) {
                    times[GameHandler.instance.MaxColor - 3]--;
                    RestartGame();
                }
                else if (getTimes() == 0 && afterBoosts) {
                    string s = string.Empty;
                    for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++) {
                        var ob = LevelObjectives.instance.AnalizedObjectives[i];
                        s += $"objective : {ob.MainType} {ob.TotalCount} {ob.CurrentCount}\n";
                    }
                    UnityEngine.Debug.Log($"Level {GameHandler.LevelNumber} | colors : {GameHandler.instance.MaxColor} | wins : {levelData.wins} | loses : {levelData.loses}\nHscore : {levelData.highestScore} | Lscore : {levelData.lowestScore} | Ascore : {levelData.GetAvarageScoreAfterBoosts()}\nHmoves : {levelData.highestMoves} | Lmoves : {levelData.lowestMoves} | Amoves : {levelData.GetAvarageMoves()}\n{s}");

                    int level = GameHandler.LevelNumber;
                    // The report file name gets a "_3", "_4" or "_5" suffix from the color count.
                    TasksManager.CreateTask().AddAction(() => {
                        String colors = "_3";
                        if (GameHandler.instance.MaxColor == 3) {
                            colors = "_3";
                        }
                        if (GameHandler.instance.MaxColor == 4) {
                            colors = "_4";
                        }
                        if (GameHandler.instance.MaxColor == 5) {
                            colors = "_5";
                        }
                        var data = new SimpleJSON.JSONClass();
                        data.Add("wins", levelData.wins.ToString());
                        data.Add("loses", levelData.loses.ToString());
                        data.Add("Hscore", levelData.highestScore.ToString());
                        data.Add("Lscore", levelData.lowestScore.ToString());
                        data.Add("Ascore", levelData.GetAvarageScoreAfterBoosts().ToString());
                        data.Add("Hmoves", levelData.highestMoves.ToString());
                        data.Add("Lmoves", levelData.lowestMoves.ToString());
                        data.Add("Amoves", levelData.GetAvarageMoves().ToString());
                        data.Add("colors", GameHandler.instance.MaxColor.ToString());
                        SaveAndReadFromFile.instance.WritingToFile(level.ToString(), data.ToString(),
                            SaveAndReadFromFile.GetRootProjectPath() + "/JsonToyBlastTwo/d/_d/", colors);
                    });
           


                     // With no wins and more than 3 colors, the same level is retried with one
                     // color fewer. Otherwise colors reset to 5 and the next level follows. The
                     // scene reload then starts a fresh run.
                     TasksManager.CreateTask().AddAction(() => {
                         if (GameHandler.instance.MaxColor > 3 && levelData.wins < 1) {
                             maxColors--;
                         }
                         else {
                             maxColors = 5;
                             sLevel++;
                         }
                         SceneManager.LoadScene(OverRideEvents.instance.GetGameSceneName());
                     });
                }
            });
        }

        private void RestartGame() {
            Log("RestartGame " + getTimes());
            threadActions.Enqueue(() => {
                // The order matters: restore the saved state, make the board clickable, reseed,
                // rebuild the board, then restore "bot_start" again over the rebuilt board.
                Action boardAction = () => {
                    GameState.instance.LoadState("bot_start", false);
                    GameHandler.instance.CanClick = true;
                    SetSeed();
                    Board.instance.Create();
                    GameState.instance.LoadState("bot_start");
                };
                Action botPlayAction = () => { GameHandler.instance.OnMoveFinish(); };

                // In logic-only mode everything runs right away on the bot thread. Otherwise the
                // rebuild goes through TasksManager, and a later task queues OnMoveFinish back
                // onto the bot thread.
                if (GameHandler.instance.OnlyLogic) {
                    boardAction.Invoke();
                    botPlayAction.Invoke();
                }
                else {
                    TasksManager.CreateTask().AddAction(() => {
                        boardAction.Invoke();
                        TasksManager.CreateTask().AddAction(() => {
                            threadActions.Enqueue(() => { botPlayAction.Invoke(); });
                        });
                    });
                }
            });
        }

        #endregion

        #region tilenavigation

        /// <summary>
        /// Scores every hint by objective progress plus hits below a toy, and by the number of
        /// tiles it reaches. A draw from 0 to 9 then chooses the pick: 0 to 4 take the best goal
        /// hint, 5 to 7 the largest match, 8 to 9 any hint at random.
        /// </summary>
        List<Tile> GetHintToPlay(List<List<Tile>> hints) {


            var clonedSortedHints = new List<List<Tile>>(hints);
            
            // Bumping SearchIndex clears all visit marks at once. The marks are shared by every
            // hint in this call, so a tile reached from an earlier hint is not counted again for a
            // later one.
            Tile.SearchIndex++;
            PlayObjectBaseLogic.FakeHitCount++;

            var bringDownTiles = GetBringDownTileIndexes();
            
            //sort for max tiles goal eard
            Dictionary<int, List<int>> goalsHitSortedHints = new Dictionary<int, List<int>>();
            Dictionary<int, List<int>> matchSortedHints = new Dictionary<int, List<int>>();

            
            
            for (int i = 0; i < hints.Count; i++) {
                List<Tile> hint = hints[i];
                int bringDwonGoalHits = 0;
                int objectiveGoalHits = 0;
                int matchSize = 0;
                for (int j = 0; j < hint.Count; j++) {
                    List<Tile> allHitableTiles = new List<Tile>();
                    PopulateHintHitableTiles(hint[j], allHitableTiles);

                    matchSize += allHitableTiles.Count;
                    
                    for (int k = 0; k < allHitableTiles.Count; k++) {
                        objectiveGoalHits += allHitableTiles[k].GetIsProgressObjectiveCompletion();
                        for (int l = 0; l < bringDownTiles.Count; l++) {
                            // A reached tile counts once if it shares a column with any toy and
                            // has a lower y; the break stops a second toy in that column from
                            // adding more.
                            bool correctXRow = allHitableTiles[k].GetX() == bringDownTiles[l].x;
                            bool coreectYCol = allHitableTiles[k].GetY() < bringDownTiles[l].y;
                                //I m below the target
                                if (correctXRow && coreectYCol) {
                                    bringDwonGoalHits++;
                                    break;
                                }                            
                        }
                    }
                }
                int allgoalHits = objectiveGoalHits + bringDwonGoalHits;
                if (!goalsHitSortedHints.ContainsKey(allgoalHits)) {
                    goalsHitSortedHints.Add(allgoalHits, new List<int>());
                }
                 goalsHitSortedHints[allgoalHits].Add(i);
                
                 if (!matchSortedHints.ContainsKey(matchSize)) {
                     matchSortedHints.Add(matchSize, new List<int>());
                 }
                 matchSortedHints[matchSize].Add(i);
            }


            //hints that brings down tiles
            int highestGoals = -1;
            int highestGoalHintIndex = 0;
            // Ties at the best score are broken at random within that bucket. A random draw is
            // used each time a new best is found, so the number of draws depends on dictionary
            // order.
            foreach (var key in goalsHitSortedHints.Keys) {
                if (key > highestGoals) {
                    highestGoals = key;
                    highestGoalHintIndex = goalsHitSortedHints[key][RandomManager.GetBotRandom(0, goalsHitSortedHints[key].Count)];
                }
            }
            
            //hints that giv highest match
            int highestMatch = -1;
            int highestMatchHintIndex = 0;
            foreach (var key in matchSortedHints.Keys) {
                if (key > highestMatch) {
                    highestMatch = key;
                    highestMatchHintIndex = matchSortedHints[key][RandomManager.GetBotRandom(0, matchSortedHints[key].Count)];
                }
            }


            
            
            int rndNumber = RandomManager.GetBotRandom(0, 10);
            
            int hintIndex = highestGoalHintIndex;
            int matchIndex = highestMatchHintIndex;
            

            bool indexByGoal = rndNumber < 5;
            bool indexByGoalNonAverage = rndNumber >= 5 && rndNumber < 8;
            bool indexByRandom = !indexByGoal && !indexByGoalNonAverage;

            List<Tile> result;
            
            if (indexByGoal) {
                result = hints[hintIndex];
            }
            else if(indexByGoalNonAverage){
                result = hints[matchIndex];
            }
            else {
                result = hints[RandomManager.GetBotRandom(0, hints.Count)];
            }

            return result;
        }

        /// <summary>
        /// Walks depth-first through everything reachable from the tile, with a range of 9999, and
        /// adds each tile once using the search-index mark.
        /// </summary>
        private void PopulateHintHitableTiles(Tile tile, List<Tile> allHitableTiles) {
            if (tile.lastSearchIndex != Tile.SearchIndex) {
                tile.lastSearchIndex = Tile.SearchIndex;
                allHitableTiles.Add(tile);
                List<Tile> hitableTiles = tile.GetHitableTiles(9999f);
                for (int i = 0; i < hitableTiles.Count; i++) {
                    PopulateHintHitableTiles(hitableTiles[i], allHitableTiles);
                }
            }
        }

        /// <summary>
        /// Collects the board position of each toy. A tile holding two toys adds its position
        /// twice.
        /// </summary>
        private List<Vector2Int> GetBringDownTileIndexes() {
            List<Vector2Int> toys = new List<Vector2Int>();

            for (int x = 0; x < Board.instance.BoardTiles.Count; x++) {
                for (int y = 0; y < Board.instance.BoardTiles[x].Count; y++) {
                    Tile tile = Board.GetTile(x, y);
                    if (tile == null) {
                        continue;
                    }

                    for (int i = 0; i < tile.ObjectsInTile.Count; i++) {
                        //if have toy
                        if (tile.ObjectsInTile[i].MainType == PlayObjectBaseLogic.PlayObjectType.TOY) {
                            toys.Add(new Vector2Int(x, y));
                        }
                    }
                }
            }

            return toys;
        }


        #endregion

        /// <summary>
        /// logic to handle info of offline level plays
        /// </summary>

        public class ObjectiveCollectedData {
            public MainAndSub Types;
            public int collected;

            /// <summary>
            /// Writes the main and sub types as integer strings under "m" and "s", and the
            /// collected count under "c".
            /// </summary>
            public SimpleJSON.JSONClass ToJson() {
                return new JSONClass() {
                    ["m"] = ((int) Types.Main).ToString(),
                    ["s"] = ((int) Types.Sub).ToString(),
                    ["c"] = collected.ToString()
                };
            }
        }

        public class ObjectivesGameData {
            public bool win;
            public int moves;
            public int score;
            public int colors;
            public List<ObjectiveCollectedData> objectivesDatas = new List<ObjectiveCollectedData>();
        }

        public class LevelPlayedData {
            public int levelID;
            public int playsAmount;
            public int wins;
            public int loses;
            public int totalScoreAfterBoosts;
            public int totalScoreBeforeBoosts;
            public int totalMoves;

            /// <summary>
            /// Starts at -1 so that, at first, it differs from playsAmount, which starts at 0.
            /// </summary>
            public int playsAmountBoostsCounter = -1;

            /// <summary>
            /// The extremes start at opposite limits so that the first recorded value replaces
            /// both.
            /// </summary>
            public int lowestMoves = int.MaxValue;
            public int highestMoves = -1;

            public int lowestScore = int.MaxValue;
            public int highestScore = -1;

            /// <summary>
            /// Each average divides a total by wins with integer division, returning 0 when there
            /// are no wins; for example, 300 total moves over 12 wins gives 25.
            /// </summary>
            public int GetAvarageScoreAfterBoosts() {
                if (wins == 0) {
                    return 0;
                }
                return totalScoreAfterBoosts / wins;
            }
            
            public int GetAvarageScoreBeforeBoosts() {
                if (wins == 0) {
                    return 0;
                }
                return totalScoreBeforeBoosts / wins;
            }

            public int GetAvarageMoves() {
                if (wins == 0) {
                    return 0;
                }
                return totalMoves / wins;
            }

            public int GetLoseRatio() {
                if (wins == 0) {
                    return 0;
                }
                return loses / wins;
            }

            /// <summary>
            /// Uses integer division, so any ratio below one becomes 0; for example, 15 wins over
            /// 21 plays gives 0.
            /// </summary>
            public int GetWinRatio() {
                if (playsAmount == 0) {
                    return 0;
                }
                return wins / playsAmount;
            }
        }
        
        #endregion
    }
}
