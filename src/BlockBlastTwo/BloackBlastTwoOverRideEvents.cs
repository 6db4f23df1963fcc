/*
 * Connects the shared OverRideEvents hooks to this game's GameHandler, turning generic calls for
 * moves, score, stars, restarts and level starts into reads and writes on GameHandler's instance
 * or its static level fields. Level start data is stored statically before the game scene loads,
 * and the getters later read it back.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.SceneManagement;

namespace BlockBlastTwo
{
    public class BloackBlastTwoOverRideEvents : OverRideEvents
    {
        /// <summary>
        /// Registers itself as the shared instance only when none exists yet, so an earlier
        /// registered handler is kept.
        /// </summary>
        private void Awake() {
            if (OverRideEvents.instance == null) {
                OverRideEvents.instance = this;
            }
        }

        public override int GetMovesUsed() {
            return GameHandler.instance.MovesUsed;
        }

        public override void OnMoreMoves(int amount) {
            GameHandler.instance.OnMoreMoves(amount);
        }

        public override void OnDidntGetMoreMoves() {
            GameHandler.instance.OnGameLose();
        }

        public override void OnDidntWinLowLevel() {
            // Resets the stored "objfinger" preference to 0 after a lost low level.
            PlayerPrefs.SetInt("objfinger", 0);
        }

        public override int GetScore() {
            return GameHandler.instance.ScoreMade;
        }

        public override int GetStarsCount() {
            return GameHandler.instance.GetStarsCount();
        }

        public override string GetMapSceneName() {
            return Common.GetMapSceneName();
        }

        public override string GetGameSceneName() {
            return "BlockBlast2Game";
        }

        /// <summary>
        /// Stores the parsed level and the start data in GameHandler's static fields. A
        /// fakeDisplayLevel of -1 means none was given, so the shown number equals the file level;
        /// for example, level 12 with fakeDisplayLevel 5 shows 5 but still loads file 12.
        /// </summary>
        public override void OnPressedPlayLevelButton(int level, int repeatTimes, string json, StartGameBoostData boostData, int fakeDisplayLevel = -1) {
            GameHandler.LevelJson = JSONNode.Parse(json).AsObject;
            GameHandler.LevelNumber = fakeDisplayLevel == -1 ? level : fakeDisplayLevel;
            GameHandler.FileLevel = level;
            GameHandler.BoostData = boostData;
            GameHandler.RepeatCount = repeatTimes;
        }

        public override int GetCurrentLevel() {
            return GameHandler.LevelNumber;
        }

        public override int GetHandlerFileLevel() {
            return GameHandler.FileLevel;
        }

        /// <summary>
        /// Maps boost slots 1 to 3 to enum key names; any other index gives an empty string.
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

        public override string GetBoostName(int index) {
            if (index == 1) {
                return "Rainbow Brush";
            }else if (index == 2) {
                return "Blasting Hammer";
            }else if (index == 3) {
                return "Magic Wand";
            }

            return string.Empty;
        }

        public override void OnRestart() {
            GameHandler.instance.OnRestart();
        }
    }
}
