/*
 * Drives an automated play-through of stored levels, replaying each one a fixed number of times
 * and recording move and score statistics for it. A level is loaded from a raw JSON file and the
 * game scene is started. LevelStarted then hooks into the game's click and game-over events. Each
 * game over updates running min, max and total figures, and after the last retry the summary is
 * written into a processed copy of the level file before play moves on to the next level.
 * Inspector toggles run one-shot batch jobs that filter, renumber or shuffle level files between
 * folders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SimpleJSON;

namespace MatchThree
{
    /// <summary>
    /// Kept alive across scene loads so the statistics and level counter survive each reload of the
    /// game scene.
    /// </summary>
    public class BotTester : MonoBehaviour 
    {
        public static BotTester instance;
        public int CurrentLevel;
        public int MaxLevel;
        bool finish = false;
        public bool Activate;

        const int RetryTimes = 10;
        int MovesUsed;

        /// <summary>
        /// Running extremes and totals across the retries of the current level, cleared after each
        /// level's summary is written.
        /// </summary>
        int MinMoves= 10000;
        int MaxMoves = 0;
        int TotalMoves;

        int MinScore = 10000000;
        int MaxScore = 0;
        int TotalScore;

        /// <summary>
        /// Counts down from RetryTimes; reaching zero ends the current level's retries.
        /// </summary>
        int Retry;

        public bool moveLevels;
        public bool sortLevels;
        public bool sortSavedLevels;
        public bool randomMissles;

        private void Awake()
        {
            instance = this;
             DontDestroyOnLoad(gameObject);
            Retry = RetryTimes;

            MinMoves= 10000;
             MaxMoves = 0;

            MinScore = 10000000;
             MaxScore = 0;
        }

        public static bool IsActive()
        {
            // True only when a bot instance exists and its Activate flag is set, so gameplay code
            // can ask without holding a reference.
            return  instance!=null && instance.Activate == true;
        }

        /// <summary>
        /// Must run once per scene start, because handlers are attached to the new GameHandler
        /// instance each time the level reloads.
        /// </summary>
        public void LevelStarted()
        {
            if(Activate == false)
            {
                return;
            }

            // Runs game time 99 times faster and removes movement delays so bot games finish
            // quickly.
            Time.timeScale = 99;
            GameHandler.instance.MoveDownSpeed = 0;
            GameHandler.instance.DistanceDelay = 0f;
            finish = false;
            GameHandler.instance.OnCanClick += OnCanClick;
            GameHandler.instance.OnGameOver += OnGameOver;
            MovesUsed = 0;
        }

        /// <summary>
        /// Counts one move each time the board becomes clickable again, and caps the level's move
        /// limit at 50 so bot games stay bounded.
        /// </summary>
        void OnCanClick()
        {
             if (finish == true)
            {
                return;
            }
            MovesUsed++;
            if(GameHandler.instance.MaxMoves > 50)
            {
                GameHandler.instance.MaxMoves = 50;
            }
        }
        /// <summary>
        /// The finish guard makes only the first game-over of a run count. Handlers are detached
        /// before a reload so they don't pile up on the next run.
        /// </summary>
        void OnGameOver(bool win)
        {
            if (finish == true)
            {
                return;
            }
            finish = true;
            GameHandler.instance.OnCanClick -= OnCanClick;
            GameHandler.instance.OnGameOver -= OnGameOver;
            CalculateDataOnEnd(CurrentLevel);
            // With 10 retries, games 1 to 9 replay the same level and game 10 writes the summary
            // and advances CurrentLevel.
            Retry --;
            if (Retry  == 0)
            {
                OnFinishPlayLevelWithRetry();
                CurrentLevel ++;
            }
             
             if(CurrentLevel < MaxLevel)
             {
                 PlayLevelRaw();
             }
             else
            {
                Debug.Log("bot finish");
            }
        }
        /// <summary>
        /// Loads level CurrentLevel from the raw folder into GameHandler's static fields, then
        /// loads the game scene. It returns without loading anything when the read yields the
        /// string "null".
        /// </summary>
        public void PlayLevelRaw()
        {

             int level = CurrentLevel;
            string path = Application.dataPath + "/BlockBlast/Resources/raw/";

            string s = SaveAndReadFromFile.ReadFile(level,path,string.Empty);
            if(s == "null")
            {
               return;
            }
            
            JSONClass Gameboard = JSONNode.Parse(s).AsObject;
            

            GameHandler.LevelJson = Gameboard;
            GameHandler.LevelNumber = level;
            
        
            SceneManager.LoadScene("BlockBlastGame");

        }

        /// <summary>
        /// Folds the finished game into the running figures, e.g. moves 20, 35, 28 give min 20, max
        /// 35 and total 83.
        /// </summary>
        void CalculateDataOnEnd(int level)
        {
            MaxMoves = MovesUsed > MaxMoves ?MovesUsed : MaxMoves;
            MinMoves = MovesUsed < MinMoves ?MovesUsed : MinMoves;
            TotalMoves += MovesUsed;

            int score = GameHandler.instance.ScoreMade;
            MaxScore = score > MaxScore ?score : MaxScore;
            MinScore = score < MinScore ? score : MinScore;
            TotalScore += score;

            
        }

        void OnFinishPlayLevelWithRetry()
        {
             // Divides by RetryTimes, not by the number of games counted, e.g. a total of 250
             // moves over 10 retries averages to 25.
             int AvrageMoves = (int)((TotalMoves * 1.0f)/ RetryTimes);
             int AvrageScore = (int)((TotalScore * 1.0f)/ RetryTimes);


             Debug.Log("level "+ CurrentLevel + " min "+ MinMoves + " max "+ MaxMoves + " avrg " + AvrageMoves
              + " - min " + MinScore + " max "+ MaxScore + " avrg " + AvrageScore);


             AddBotData(MinScore,MaxScore,AvrageScore,MinMoves,MaxMoves,AvrageMoves);
             // Resets the per-level figures and the retry counter so the next level starts fresh.
             MinScore = 100000000;
             MaxScore = 0;
             TotalScore = 0;

             
             MinMoves= 10000;
             MaxMoves = 0;
             TotalMoves = 0;

             Retry = RetryTimes;
        }

        /// <summary>
        /// Re-reads the raw level, adds a "bd" object holding the six statistics as strings, and
        /// writes the result under the same level number to the processed folder.
        /// </summary>
        public void AddBotData( int minscore, int maxscore , int avragescore, int minmoves, int maxmoves, int avragemoves )
        {
            int level = CurrentLevel;
            string path = Application.dataPath + "/BlockBlast/Resources/raw/";

            string s = SaveAndReadFromFile.ReadFile(level,path,string.Empty);
            if(s == "null")
            {
               return;
            }
            
            JSONClass Gameboard = JSONNode.Parse(s).AsObject;
            JSONClass data = new JSONClass ();
            data["minm"] = minmoves.ToString();
            data["maxm"] = maxmoves.ToString();
            data["avm"] = avragemoves.ToString();

            data["mins"] = minscore.ToString();
            data["maxs"] = maxscore.ToString();
            data["avs"] = avragescore.ToString();

            Gameboard["bd"] = data;

           string path2 = Application.dataPath + "/BlockBlast/Resources/prosseced/";
             SaveAndReadFromFile.instance.WritingToFile( level.ToString(), Gameboard.ToString(),path2,string.Empty);
        }


        /// <summary>
        /// Inspector checkboxes act as one-shot commands: each flag is cleared before its job runs,
        /// so the job runs once per tick of the box.
        /// </summary>
        public void Update()
        {
            if(moveLevels)
            {
                 moveLevels = false;
                CopyWonLevels();
            }
            if(sortLevels)
            {
                 sortLevels = false;
                SortLevels();
            }
            if(sortSavedLevels)
            {
                 sortSavedLevels = false;
                SortSavedLevels();
            }
            if(randomMissles)
            {
                randomMissles = false;
                RandomMissles();
            }
        }

        /// <summary>
        /// Walks a 9 by 12 board. Each normal piece has a 1 in 4 chance of conversion, split evenly
        /// between horizontal and vertical, so each direction comes out at 1 in 8.
        /// </summary>
        public void RandomMissles()
        {
            for (int i = 0; i < 9; i++) 
            {
                for (int j = 0; j < 12; j++) 
                {
                    Tile tile = Board.instance.BoardTiles [i] [j];
                    if(tile.GetMainObject()!= null && tile.GetMainObject().MainType == PlayObject.PlayObjectType.Normal )
                    {
                        if(Random.Range(0,4) ==0)
                        {
                           
                            if(Random.Range(0,2) ==0)
                            {
                                tile.GetMainObject().ChangeType(PlayObject.PlayObjectType.Horizontal, new CounterByReferance() , 0, PlayObject.PlayObjectColor.None);
                            }
                            else
                            {
                                 tile.GetMainObject().ChangeType(PlayObject.PlayObjectType.Vertical, new CounterByReferance() , 0, PlayObject.PlayObjectColor.None);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans processed levels 0 to 1999 and copies to the botcompleted folder only those whose
        /// stored minimum moves lie strictly between 12 and 45, i.e. 13 to 44.
        /// </summary>
        public void CopyWonLevels()
        {
                for (int k = 0; k < 2000; k++)
                {
                
                    int level = k;
                    string path = Application.dataPath + "/BlockBlast/Resources/prosseced/";

                    string s = SaveAndReadFromFile.ReadFile(level,path,string.Empty);
                    if(s == "null")
                    {
                         continue;
                    }

                    JSONClass Gameboard = JSONNode.Parse(s).AsObject;
                    int avragemoves =  int.Parse(Gameboard["bd"]["minm"]);
                    bool dif  = avragemoves < 45 && avragemoves > 12;
                    if(dif)
                    {
                        string newpath2 = Application.dataPath + "/BlockBlast/Resources/botcompleted/";

                        SaveAndReadFromFile.instance.WritingToFile( level.ToString(), Gameboard.ToString(),newpath2,string.Empty);
                   }
            }
        }

        /// <summary>
        /// Renumbers the botcompleted levels consecutively from 1, skipping gaps, so files 3, 7 and
        /// 12 become 1, 2 and 3 in the sorted folder.
        /// </summary>
        public void SortLevels()
        {
            
                int level = 1;
                for (int k = 0; k < 2000; k++)
                {
                    string path = Application.dataPath + "/BlockBlast/Resources/botcompleted/";

                    string s = SaveAndReadFromFile.ReadFile(k,path,string.Empty);
                    if(s == "null")
                    {
                         continue;
                    }

                    JSONClass Gameboard = JSONNode.Parse(s).AsObject;

                    string path2 = Application.dataPath + "/BlockBlast/Resources/botcompleted/sorted/";
                    SaveAndReadFromFile.instance.WritingToFile( level.ToString(), Gameboard.ToString(),path2,string.Empty);
                     level ++;
                }

            
        }

         /// <summary>
         /// Gathers levels 0 to 499 from folders aaa1 through aaa5, then writes them in random
         /// order to the sort folder, numbered upward from 31.
         /// </summary>
         public void SortSavedLevels()
        {
            
            List<JSONClass> list = new List<JSONClass>();

            for (int i = 1; i <= 5; i++)
            {
                for (int k = 0; k < 500; k++)
                {
                
                    int level = k;
                    string path = Application.dataPath + "/BlockBlast/Resources/readyforreview/aaa" +i + "/";

                    string s = SaveAndReadFromFile.ReadFile(level,path,string.Empty);
                    if(s == "null")
                    {
                         continue;
                    }

                    JSONClass Gameboard = JSONNode.Parse(s).AsObject;
                        list.Add(Gameboard);
            
                }
            }

             int level2 = 31;
             while (list.Count > 0)
             {
                 int index = Random.Range(0,list.Count);
                 JSONClass gameboard = list[index];
                 list.RemoveAt(index);
                 
                     string path2 = Application.dataPath + "/BlockBlast/Resources/readyforreview/sort/";
                     SaveAndReadFromFile.instance.WritingToFile( level2.ToString(), gameboard.ToString(),path2,string.Empty);
                     level2 ++;
             }
            
        }
    }
}
