/*
 * Runs automated play-tests of levels. When Activate is set, the persistent instance subscribes to
 * each new GameHandler's click-ready and game-over events in LevelStarted. On every click-ready
 * event it picks a move from the game's hint groups. Each level is replayed RetryTimes times, then
 * the min, max and average moves and scores are logged and written into a copy of the level JSON.
 * PlayLevelRaw loads the level at CurrentLevel and reloads the game scene, and OnGameOver chains
 * the next run until MaxLevel. Update polls inspector toggles that run one-shot file utilities or
 * convert random board pieces.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BlockBlast
{
    public class BotTester : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so that IsActive and other code can reach the tester that survives scene
        /// loads.
        /// </summary>
        public static BotTester instance;

        public int CurrentLevel;
        public int MaxLevel;
        /// <summary>
        /// Guards against handling game-over twice and stops further moves once a run has ended;
        /// LevelStarted clears it for each run.
        /// </summary>
        private bool finish;

        public bool Activate;
        /// <summary>
        /// Number of runs per level; OnFinishPlayLevelWithRetry also divides the totals by 10 to
        /// get averages, so the two values go together.
        /// </summary>
        private const int RetryTimes = 10;

        private int MovesUsed;
        private int MinMoves;
        private int MaxMoves;
        private int TotalMoves;

        private int MinScore;
        private int MaxScore;
        private int TotalScore;

        /// <summary>
        /// Counts down the runs left for CurrentLevel; it is reset to RetryTimes after a level's
        /// stats are written.
        /// </summary>
        private int Retry;

        /// <summary>
        /// Inspector toggles polled in Update; each runs its utility once and is then cleared.
        /// </summary>
        public bool moveLevels;
        public bool sortLevels;
        public bool sortSavedLevels;
        public bool randomMissles;

        private void Awake()
        {
            instance = this;

            // The tester must outlive the scene reloads done by PlayLevelRaw, because the retry
            // counters and stats are kept across runs.
            DontDestroyOnLoad(gameObject);
            Retry = RetryTimes;
            // Seeded high so that the first run's value always replaces it in CalculateDataOnEnd;
            // the max fields start at 0 for the same reason.
            MinMoves = 10000;
            MaxMoves = 0;

            MinScore = 10000000;
            MaxScore = 0;
        }

        public static bool IsActive()
        {
            return instance != null && instance.Activate;
        }

        /// <summary>
        /// Must be called once per loaded level, after GameHandler.instance exists, so the handlers
        /// attach to that level's GameHandler.
        /// </summary>
        public void LevelStarted()
        {
            if (!Activate)
            {
                return;
            }

            // Runs the game at 99x speed and zeroes the board delays so that bot runs finish
            // quickly.
            Time.timeScale = 99f;
            GameHandler.instance.MoveDownSpeed = 0;
            GameHandler.instance.DistanceDelay = 0;
            finish = false;

            // These handlers are removed in OnGameOver, so each run gets exactly one subscription.
            GameHandler.instance.OnCanClick += OnCanClick;
            GameHandler.instance.OnGameOver += OnGameOver;
            MovesUsed = 0;
        }

        private void OnCanClick()
        {
            if (finish)
            {
                return;
            }


            // Caps the level's move budget at 50 each time the board becomes clickable, so no bot
            // run can go past 50 moves.
            if (GameHandler.instance.MaxMoves > 50)
            {
                GameHandler.instance.MaxMoves = 50;
            }

            PlayMove();
        }

        /// <summary>
        /// Chooses one hint group (a list of tiles that can be played together) and starts the
        /// game's move coroutine with it. MovesUsed counts each call, so it is the number of moves
        /// in the run.
        /// </summary>
        private void PlayMove()
        {
            List<List<Tile>> hints = GameHandler.instance.GetAllHints();
            MovesUsed++;

            // Bubble sort in descending order of group size, so hints[0] is the largest group. For
            // example, sizes [2,5,3] become [5,3,2].
            if (hints.Count > 1)
            {
                bool changed = true;
                while (changed)
                {
                    changed = false;
                    for (int i = hints.Count - 1; i >= 1; i--)
                    {
                        List<Tile> cellIndex1 = hints[i];
                        List<Tile> cellIndex0 = hints[i - 1];
                        if (cellIndex1.Count > cellIndex0.Count)
                        {
                            hints[i - 1] = cellIndex1;
                            hints[i] = cellIndex0;
                            changed = true;
                        }
                    }
                }
            }

            List<PlayObject.PlayObjectColor> MustCollectObjects = new List<PlayObject.PlayObjectColor>();
            bool Key = false;
            bool Jelly = false;
            bool Box = false;
            bool Ice = false;

            for (int i = LevelObjectives.instance.AnalizedObjectives.Count - 1; i >= 1; i--)
            {
                ObjectiveCalculater OC = LevelObjectives.instance.AnalizedObjectives[i];
                if (OC.IsCompleted())
                {
                    continue;
                }
            }

            List<Tile> selection0 = null;
            List<Tile> selection1 = null;
            List<Tile> selection2 = null;
            List<Tile> selection3 = null;
            List<Tile> selection4 = null;

            List<List<Tile>> allBoosters = new();

            // Collects every hint group whose first tile holds a boost object; the per-tile checks
            // below record one group for each objective kind.
            for (int i = 0; i < hints.Count; i++)
            {
                if (hints[i][0].GetMainObject().IsBoost())
                {
                    allBoosters.Add(hints[i]);
                }

                for (int k = 0; k < hints[i].Count; k++)
                {
                    if (Key && selection1 == null && hints[i][k].IsUnderKey())
                    {
                        selection1 = hints[i];
                    }

                    if (MustCollectObjects.Count > 0 && selection0 == null)
                    {
                        if (hints[i][k].GetMainObject() != null && MustCollectObjects.Contains(hints[i][k].GetMainObject().SubType))
                        {
                            selection0 = hints[i];
                        }
                    }

                    if (Jelly && selection2 == null && hints[i][k].IsContainJelly())
                    {
                        selection2 = hints[i];
                    }

                    if (Box && selection3 == null && hints[i][k].IsNextToBox())
                    {
                        selection3 = hints[i];
                    }

                    if (Ice && selection4 == null && hints[i][k].IsNextToIce())
                    {
                        selection4 = hints[i];
                    }
                }
            }

            List<List<Tile>> SelectionsList = new();
            if (selection0 != null)
            {
                SelectionsList.Add(selection0);
            }
            if (selection1 != null)
            {
                SelectionsList.Add(selection1);
            }
            if (selection2 != null)
            {
                SelectionsList.Add(selection2);
            }
            if (selection3 != null)
            {
                SelectionsList.Add(selection3);
            }
            if (selection4 != null)
            {
                SelectionsList.Add(selection4);
            }

            // The same descending bubble sort as above, so allBoosters[0] is the largest booster
            // group.
            if (allBoosters.Count > 1)
            {
                bool changed = true;
                while (changed)
                {
                    changed = false;
                    for (int i = allBoosters.Count - 1; i >= 1; i--)
                    {
                        List<Tile> cellIndex1 = allBoosters[i];
                        List<Tile> cellIndex0 = allBoosters[i - 1];
                        if (cellIndex1.Count > cellIndex0.Count)
                        {
                            allBoosters[i - 1] = cellIndex1;
                            allBoosters[i] = cellIndex0;
                            changed = true;
                        }
                    }
                }
            }

            List<Tile> cachedSelection = null;

            // One of the recorded objective groups is picked at random, and it later takes
            // priority over the normal choice.
            if (SelectionsList.Count > 0)
            {
                int IndexSelected = Random.Range(0, SelectionsList.Count);
                cachedSelection = SelectionsList[IndexSelected];
            }

            bool playBoost = false;
            if (allBoosters.Count > 0)
            {
                // A booster is played on a 50% roll, or always when the largest booster group has
                // more than one tile. In that multi-tile case the objective choice is dropped, so
                // the combined booster move wins.
                playBoost = (Random.Range(0, 2) == 0 || allBoosters[0].Count > 1);
                if (allBoosters[0].Count > 1)
                {
                    cachedSelection = null;
                }
            }

            List<Tile> TheSelection = null;
            if (playBoost)
            {
                int IndexSelected = Random.Range(0, allBoosters.Count);
                // A multi-tile largest booster group is always chosen; otherwise a random booster
                // group is used.
                TheSelection = allBoosters[0].Count > 1 ? allBoosters[0] : allBoosters[IndexSelected];
            }
            else
            {
                int IndexSelected = Random.Range(0, hints.Count);
                // Half the time the largest hint group is played, and otherwise a random one,
                // which gives the runs both greedy and random moves.
                bool select0 = (Random.Range(0, 2) == 0);
                TheSelection = select0 ? hints[0] : hints[IndexSelected];
            }

            if (cachedSelection != null)
            {
                TheSelection = cachedSelection;
            }

            if (TheSelection != null)
            {
                // The move is run on GameHandler's coroutine, which raises OnCanClick again when
                // input is possible, and that plays the next move.
                GameHandler.instance.StartCoroutine(
              GameHandler.instance.StartLogic(TheSelection, false));
            }
            else
            {
                Debug.Log("bot selection is null");
            }

        }

        /// <summary>
        /// Ends one run: records its stats, counts down the retries, and either loads the next run
        /// or stops once CurrentLevel reaches MaxLevel.
        /// </summary>
        private void OnGameOver(bool win)
        {
            if (finish)
            {
                return;
            }
            finish = true;

            // Unsubscribes before the next scene load; LevelStarted will subscribe to the next
            // level's handler instead.
            GameHandler.instance.OnCanClick -= OnCanClick;
            GameHandler.instance.OnGameOver -= OnGameOver;

            CalculateDataOnEnd(CurrentLevel);
            Retry--;
            // After the 10th run of a level its stats are flushed and the level advances; on
            // earlier runs the same level is loaded again.
            if (Retry == 0)
            {
                OnFinishPlayLevelWithRetry();
                CurrentLevel++;
            }


            if (CurrentLevel < MaxLevel)
            {
                PlayLevelRaw();
            }
            else
            {
                Debug.Log("bot finish");
            }
        }

        /// <summary>
        /// Reads level file number CurrentLevel from the raw folder and passes it to the game
        /// through GameHandler's static fields before loading the scene.
        /// </summary>
        public void PlayLevelRaw()
        {
            int index = CurrentLevel;
            string adress = Application.dataPath + "/BlockBlast/Resources/raw/";
            string loadedTxt = SaveAndReadFromFile.ReadFile(index, adress);
            // ReadFile signals a missing file with the text "null"; in that case nothing loads and
            // the bot chain stops.
            if (loadedTxt == "null")
            {
                return;
            }
            JSONClass levelJson = JSON.Parse(loadedTxt).AsObject;
            GameHandler.LevelJson = levelJson;
            GameHandler.LevelNumber = index;
            SceneManager.LoadScene("BlockBlastGame");
        }

        /// <summary>
        /// Folds the finished run into the running min, max and totals; the level argument is not
        /// used.
        /// </summary>
        private void CalculateDataOnEnd(int level)
        {
            MaxMoves = MovesUsed > MaxMoves ? MovesUsed : MaxMoves;
            MinMoves = MovesUsed < MinMoves ? MovesUsed : MinMoves;
            TotalMoves += MovesUsed;

            int Score = GameHandler.instance.ScoreMade;
            MaxScore = Score > MaxScore ? Score : MaxScore;
            MinScore = Score < MinScore ? Score : MinScore;
            TotalScore += Score;
        }

        private void OnFinishPlayLevelWithRetry()
        {
            // Averages over the 10 runs, truncated: a total of 237 moves gives 23.7, which is
            // stored as 23.
            int AVGMoves = (int)(TotalMoves / 10f);
            int AVGScore = (int)(TotalScore / 10f);
            Debug.Log("level " + CurrentLevel + " min " + MinMoves
                + " max " + MaxMoves + " avrg " + AVGMoves + " - min " + MinScore
                + " max " + MaxScore + " avrg " + AVGScore);

            AddBotData(MinScore, MaxScore, AVGScore, MinMoves, MaxMoves, AVGMoves);
            // Resets the stats for the next level; minimums are reseeded high so the next run
            // replaces them.
            MinScore = 100000000;
            MaxScore = 00;
            TotalScore = 0;
            MinMoves = 10000;
            MaxMoves = 0;
            TotalMoves = 0;

            Retry = RetryTimes;
        }


        /// <summary>
        /// Re-reads the raw level file, attaches the stats as string values under "bd", and saves
        /// the result under the same index in the processed folder, where CopyWonLevels later reads
        /// "bd.minm".
        /// </summary>
        public void AddBotData(int minscore, int maxscore, int avragescore, int minmoves, int maxmoves, int avragemoves)
        {

            int index = CurrentLevel;
            string adress = Application.dataPath + "/BlockBlast/Resources/raw/";
            string loadedTxt = SaveAndReadFromFile.ReadFile(index, adress);
            if (loadedTxt == "null")
            {
                return;
            }
            JSONClass levelJson = JSON.Parse(loadedTxt).AsObject;

            JSONClass json = new JSONClass();

            json["minm"] = minmoves.ToString();
            json["maxm"] = maxmoves.ToString();
            json["avm"] = avragemoves.ToString();

            json["mins"] = minscore.ToString();
            json["maxs"] = maxscore.ToString();
            json["avs"] = avragescore.ToString();

            levelJson["bd"] = json;

            string savingPath = Application.dataPath + "/BlockBlast/Resources/prosseced/";
            SaveAndReadFromFile.instance.WritingToFile(index.ToString(), levelJson.ToString(), savingPath);
        }


        public void Update()
        {
            if (moveLevels)
            {
                moveLevels = false;
                CopyWonLevels();
            }

            if (sortLevels)
            {
                sortLevels = false;
                SortLevels();
            }

            if (sortSavedLevels)
            {
                sortSavedLevels = false;
                SortSavedLevels();
            }

            if (randomMissles)
            {
                randomMissles = false;
                RandomMissles();
            }
        }

        /// <summary>
        /// Walks the 9x9 board and turns each Normal piece, with 1-in-4 odds, into a Horizontal or
        /// Vertical piece with even odds. Random.Range with int bounds excludes the upper bound, so
        /// R is 0 to 3.
        /// </summary>
        public void RandomMissles()
        {
            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    Tile t = Board.instance.BoardTiles[i][j];
                    if (t.GetMainObject() != null && t.GetMainObject().MainType == PlayObject.PlayObjectType.Normal)
                    {
                        int R = Random.Range(0, 4);
                        if (R == 0)
                        {
                            int RH = Random.Range(0, 2);
                            if (RH == 0)
                            {
                                t.GetMainObject().ChangeType(PlayObject.PlayObjectType.Horizontal, new CounterByReferance(), 0, PlayObject.PlayObjectColor.Non);
                            }
                            else
                            {
                                t.GetMainObject().ChangeType(PlayObject.PlayObjectType.Vertical, new CounterByReferance(), 0, PlayObject.PlayObjectColor.Non);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans processed indices 0 to 1999 and copies levels whose minimum bot moves lie strictly
        /// between 12 and 45 (13 to 44) into the botcompleted folder. Each file must contain
        /// "bd.minm", or int.Parse fails.
        /// </summary>
        public void CopyWonLevels()
        {
            for (int index = 0; index < 2000; index++)
            {
                string adress = Application.dataPath + "/BlockBlast/Resources/prosseced/";
                string loadedTxt = SaveAndReadFromFile.ReadFile(index, adress);
                if (loadedTxt == "null")
                {
                    continue;
                }
                JSONClass levelJson = JSON.Parse(loadedTxt).AsObject;
                int minmoves = int.Parse(levelJson["bd"]["minm"]);
                bool completedAny = minmoves > 12 && minmoves < 45;
                if (completedAny)
                {
                    string savingPath = Application.dataPath + "/BlockBlast/Resources/botcompleted/";
                    SaveAndReadFromFile.instance.WritingToFile(index.ToString(), levelJson.ToString(), savingPath);
                }
            }
        }

        /// <summary>
        /// Renumbers the botcompleted files consecutively from 1 and keeps their order, skipping
        /// gaps; for example, files 3, 7 and 12 become 1, 2 and 3 in the sorted folder.
        /// </summary>
        public void SortLevels()
        {
            int newIndex = 1;
            for (int index = 0; index < 2000; index++)
            {
                string adress = Application.dataPath + "/BlockBlast/Resources/botcompleted/";
                string loadedTxt = SaveAndReadFromFile.ReadFile(index, adress);
                if (loadedTxt == "null")
                {
                    continue;
                }
                JSONClass levelJson = JSON.Parse(loadedTxt).AsObject;
                string savingPath = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/";
                SaveAndReadFromFile.instance.WritingToFile(newIndex.ToString(), levelJson.ToString(), savingPath);
                newIndex++;
            }
        }

        /// <summary>
        /// Gathers up to 500 levels from each of folders aaa1 to aaa5, then writes them in random
        /// order as files 31, 32 and onward. Removing a random entry on each pass is a shuffle with
        /// no repeats.
        /// </summary>
        public void SortSavedLevels()
        {
            List<JSONClass> mergeList = new();
            for (int step = 1; step <= 5; step++)
            {
                for (int index = 0; index < 500; index++)
                {
                    string adress = Application.dataPath + "/BlockBlast/Resources/readyforreview/aaa" + step + "/";
                    string loadedTxt = SaveAndReadFromFile.ReadFile(index, adress);
                    if (loadedTxt == "null")
                    {
                        continue;
                    }
                    JSONClass levelJson = JSON.Parse(loadedTxt).AsObject;
                    mergeList.Add(levelJson);
                }
            }

            int newIndex = 31;
            while (mergeList.Count > 0)
            {
                int randomIndex = Random.Range(0, mergeList.Count);
                JSONClass levelJson = mergeList[randomIndex];
                mergeList.RemoveAt(randomIndex);
                string savingPath = Application.dataPath + "/BlockBlast/Resources/readyforreview/sort/";
                SaveAndReadFromFile.instance.WritingToFile(newIndex.ToString(), levelJson.ToString(), savingPath);
                newIndex++;
            }
        }

    }
}
