/*
 * Implements the OverRideEvents callbacks by forwarding game outcomes and queries to the
 * GameHandler singleton. It also hands level setup data to GameHandler through static fields. It
 * answers scene-name and boost-label lookups with fixed values.
 */
using UnityEngine;
using BlockBlastTwo;

namespace BlockBlast
{
    public class BloackBlastOverRideEvents : OverRideEvents
    {
        /// <summary>
        /// Registers only when no instance is set yet, so an instance registered earlier is kept.
        /// </summary>
        void Awake()
        {
            if (OverRideEvents.instance == null)
            {
                OverRideEvents.instance = this;
            }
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
        /// Resets the stored "objfinger" preference to 0.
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
            return "Map";
        }

        public override string GetGameSceneName()
        {
            return "BlockBlastGame";
        }

        /// <summary>
        /// Static fields on GameHandler outlive scene loads, so this parsed level data, level
        /// number and boost data stay available after switching to the game scene.
        /// </summary>
        public override void OnPressedPlayLevelButton(int level, int repeatTimes, string json, StartGameBoostData boostData, int fakeDisplayLevel = -1)
        {
            GameHandler.LevelJson = SimpleJSON.JSONNode.Parse(json).AsObject;
            GameHandler.LevelNumber = level;
            GameHandler.BoostData = boostData;

        }

        public override int GetCurrentLevel()
        {
            return GameHandler.LevelNumber;
        }
        /// <summary>
        /// Indices 1, 2 and 3 map to the Brush, Hammer and Wand enum names, and any other index
        /// returns string.Empty.
        /// </summary>
        public override string GetBoostKey(int index)
        {
            if (index == 1)
                return BoostsHandler.BoostsTypes.Brush.ToString();
            if (index == 2)
                return BoostsHandler.BoostsTypes.Hammer.ToString();
            if (index == 3)
                return BoostsHandler.BoostsTypes.Wand.ToString();
            return string.Empty;
        }
        /// <summary>
        /// Uses the same index order as GetBoostKey, so the key and the display name for one index
        /// describe the same boost.
        /// </summary>
        public override string GetBoostName(int index)
        {
            if (index == 1)
                return "Rainbow Brush";
            if (index == 2)
                return "Blasting Hammer";
            if (index == 3)
                return "Magic Wand";
            return string.Empty;
        }
    }
}
