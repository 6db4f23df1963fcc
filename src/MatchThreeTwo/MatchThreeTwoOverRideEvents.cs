/*
 * Connects the shared game-flow hooks to this match-three game by forwarding them to GameHandler
 * and to static level settings. It also supplies fixed boost keys and names, the game scene name,
 * and which levels count as hard. The first instance to awake becomes OverRideEvents.instance.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThreeTwo
{
    public class MatchThreeTwoOverRideEvents : OverRideEvents
    {
        void Awake()
        {
            // Registers only if no instance is set yet, so a later copy does not replace the
            // first.
            if (OverRideEvents.instance == null)
            {
                OverRideEvents.instance = this;
            }
        }

        public override int GetMovesUsed()
        {
            return GameHandler.instance.MovesUsed;
        }

        public override void OnMoreMoves(int amount)
        {
            GameHandler.instance.OnMoreMoves(amount);
        }

        public override void OnDidntGetMoreMoves()
        {
            GameHandler.instance.OnGameLose();
        }
        /// <summary>
        /// Resets the stored "objfinger" flag to 0.
        /// </summary>
        public override void OnDidntWinLowLevel()
        {
            PlayerPrefs.SetInt("objfinger", 0);
        }

        public override int GetScore()
        {
            return GameHandler.instance.ScoreMade;
        }

        public override int GetStarsCount()
        {
            return GameHandler.instance.GetStarsCount();
        }

        public override string GetMapSceneName()
        {
            return Common.GetMapSceneName();
        }

        public override string GetGameSceneName()
        {
            return "MatchThree2Game";
        }

        /// <summary>
        /// LevelNumber takes the display level when one is given and the real level when it is -1,
        /// while FileLevel always keeps the real level. Example: level 50 with display 12 gives
        /// LevelNumber 12 and FileLevel 50.
        /// </summary>
        public override void OnPressedPlayLevelButton(int level, int repeatTimes, string json, StartGameBoostData boostData, int fakeDisplayLevel = -1)
        {
            GameHandler.LevelJson = SimpleJSON.JSONNode.Parse(json).AsObject;
            GameHandler.LevelNumber = fakeDisplayLevel == -1 ? level : fakeDisplayLevel;
            GameHandler.FileLevel = level;
            GameHandler.BoostData = boostData;
            GameHandler.RepeatCount = repeatTimes;
        }

        public override int GetCurrentLevel()
        {
            return GameHandler.LevelNumber;
        }

        public override int GetHandlerFileLevel()
        {
            return GameHandler.FileLevel;
        }

        /// <summary>
        /// Indexes 1 to 3 map to Brush, Hammer and Wand; any other index gives an empty string.
        /// </summary>
        public override string GetBoostKey(int index)
        {
            if (index == 1)
            {
                return BoostsHandler.BoostsTypes.Brush.ToString();
            }
            else if (index == 2)
            {
                return BoostsHandler.BoostsTypes.Hammer.ToString();
            }
            else if (index == 3)
            {
                return BoostsHandler.BoostsTypes.Wand.ToString();
            }
            return string.Empty;
        }

        public override string GetBoostName(int index)
        {
            if (index == 1)
            {
                return "Rainbow Brush";
            }
            else if (index == 2)
            {
                return "Blasting Hammer";
            }
            else if (index == 3)
            {
                return "Magic Wand";
            }
            return string.Empty;
        }

        /// <summary>
        /// Only 1 and 2 have their own names; every other index, including 0, falls through to
        /// "Color Bomb".
        /// </summary>
        public override string GetBoostPName(int index)
        {
            if (index == 1)
            {
                return "Stripe";
            }
            else if (index == 2)
            {
                return "Bomb";
            }
            return "Color Bomb";
        }

        /// <summary>
        /// Levels 1 to 20 are never hard; later levels are split into groups of 20 and matched
        /// against a list of positions in their group.
        /// </summary>
        public override int GetHardLevelIndex(int levelNumber)
        {
            if(levelNumber <= 20)  // skip the first chest for new players.
                return 0;

            levelNumber = levelNumber - 20; // these are the chest indexes in the first group
            List<List<int>> hardLevelsIndexes = new List<List<int>>()
            {
                new List<int>() {4,  215},
                new List<int>() {4,  211,  17},

                new List<int>() {8,  215},
                new List<int>() {2,  209,  14},
                new List<int>() {5,  213},

                new List<int>() {201,  11, 14},
                new List<int>() {11},
                new List<int>() {209},

                new List<int>() {7, 16}
            };
            // Groups wrap around the nine lists. Example: level 44 gives 24, group 1, position 4,
            // which is listed in that group's list and returns 1.
            int groupIndex = levelNumber / 20;
            int levelIndex = levelNumber % 20;

            List<int> groupList = hardLevelsIndexes[groupIndex % hardLevelsIndexes.Count];

            for (int i = 0; i < groupList.Count; i++)
            {
                int display = groupList[i];
                // Values of 200 or more mark a double chest and store the position plus 200; 211
                // means position 11.
                bool doubleChest = display >= 200;
                if (doubleChest)
                    display -= 200;
                if (display == levelIndex)
                {
                    int hardLevel = 1 + (doubleChest ? 1 : 0);
                    // Min caps the result at 1, so a double chest also returns 1. Example: level
                    // 51 gives position 11 in group 1, which matches 211, so hardLevel is 2 and
                    // the result is 1.
                    return Mathf.Min(1, hardLevel);
                }

            }
                
            return 0;
        }

        public override void OnRestart()
            {
            GameHandler.instance.OnRestart();
        }
        }
    }
