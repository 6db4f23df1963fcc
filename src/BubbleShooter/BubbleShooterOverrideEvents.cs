/*
 * Connects the shared OverRideEvents hooks to the bubble shooter's GameHandler and
 * ReferanceHandler. The play hook stores the level JSON, level numbers, boost data and repeat
 * count as static GameHandler fields, and GetCurrentLevel reads the display level back from there.
 * Score, stars, extra moves and restart go straight to GameHandler.instance. Boost lookups use
 * 1-based indices for sprites, keys and names.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace BubbleShooter
{
    //this class will call the projects functions to make changes in upgrates actions

    public class BubbleShooterOverrideEvents : OverRideEvents
    {

        /// <summary>
        /// Only the first instance to wake registers itself; later copies leave the existing
        /// instance in place.
        /// </summary>
        private void Awake()
        {
            if (OverRideEvents.instance == null)
                //assing the correct class in the awake method
                OverRideEvents.instance = this;
        }



        public override void OnMoreMoves(int amount)
        {
            GameHandler.instance.OnMoreMoves(amount);
        }

        public override void OnDidntGetMoreMoves()
        {
            GameHandler.instance.OnDidntGetMoreMoves();
        }

        /// <summary>
        /// Resets two stored integer preferences to 0; no other state changes here.
        /// </summary>
        public override void OnDidntWinLowLevel()
        {
            PlayerPrefs.SetInt("SwitchBallFirstTime", 0);
            PlayerPrefs.SetInt("prsbost", 0);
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
            return "Map";
        }
        public override string GetGameSceneName()
        {
            return "GameBbl";
        }



        //which methoid will be called after pressing play
        public override void OnPressedPlayLevelButton(int level, int repeatTimes, string json, StartGameBoostData boostData, int fakeDisplayLevel = -1)
        {
            // Parses before the other fields are set; malformed JSON makes the parser fail before
            // any later field changes.
            GameHandler.LevelJson = JSONNode.Parse(json);
            // -1 means no display override. Example: level 12 with fakeDisplayLevel 5 shows level
            // 5 while FileLevel stays 12.
            GameHandler.LevelNumber = fakeDisplayLevel == -1 ? level : fakeDisplayLevel;
            GameHandler.FileLevel = level;
            GameHandler.BoostData = boostData;
            GameHandler.RepeatCount = repeatTimes;
        }


        /// <summary>
        /// Returns the display number, which can differ from the file level set in
        /// OnPressedPlayLevelButton.
        /// </summary>
        public override int GetCurrentLevel()
        {
            return GameHandler.LevelNumber;
        }



        /// <summary>
        /// The origin sprite is ignored. Index is 1-based, so index 1 reads element 0, and index 0
        /// would read element -1 and throw.
        /// </summary>
        public override Sprite GetBoostSprite(int index, Sprite origin)
        {
            return ReferanceHandler.instance.BottonBarBoostSprits[index - 1];
        }
        /// <summary>
        /// Example: index 2 gives "bk2"; the in-game boosts below use the separate prefix "bpk".
        /// </summary>
        public override string GetBoostKey(int index)
        {
            return "bk" + index;
        }

        /// <summary>
        /// Indices 1 to 3 have names; any other index gives an empty string.
        /// </summary>
        public override string GetBoostName(int index)
        {
            if (index == 1)
                return "Super Ball";
            if (index == 2)
                return "Bomb";
            if (index == 3)
                return "Super Aim";

            return string.Empty;
        }

        /// <summary>
        /// Also 1-based and ignores origin, but reads the in-game sprite list instead of the
        /// bottom-bar list.
        /// </summary>
        public override Sprite GetBoostPSprite(int index, Sprite origin)
        {
            return ReferanceHandler.instance.InGameBoostSprits[index - 1];
        }
        public override string GetBoostPKey(int index)
        {
            return "bpk" + index;
        }

        public override string GetBoostPName(int index)
        {
            if (index == 1)
                return "Bomb";
            if (index == 2)
                return "Missle";
            if (index == 3)
                return "Color Change";

            return string.Empty;
        }



        /// <summary>
        /// Returns two entries, both 5.
        /// </summary>
        public override int[] GetMoreMovesAmounts()
        {
            return new int[] { 5, 5 };
        }

        public override bool PBoostsActive()
        {
            return true;
        }
        public override bool SpecialOfferActive()
        {
            return true;
        }

        public override void OnRestart()
        {
            GameHandler.instance.OnRestart();
        }
    }
}
