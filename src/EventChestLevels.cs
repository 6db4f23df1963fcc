/*
 * Tracks a chest milestone every 30 levels. The number of chests collected is kept in PlayerPrefs,
 * and the next chest needs "mlc" to reach (collected + 1) × 30.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventChestLevels : MonoBehaviour {

	private const string eventPref = "comLVLchest";
	private const int levelsGap = 30;

	public static int GetCollectedProgress() {

		return PlayerPrefs.GetInt(eventPref + "cProg");
	}

	public static void AddCollectedProgress() {

		// This does not check CanBeCollected, so callers must check it before advancing.
		PlayerPrefs.SetInt(eventPref + "cProg", (GetCollectedProgress() + 1));
	}

	private static int GetLevelByProgress(int progress) {

		// For example, progress 0 needs level 30 and progress 2 needs level 90.
		return (progress + 1) * levelsGap;
	}

	public static string GetProgressButtonString() {

		var levelToPass = GetLevelByProgress(GetCollectedProgress());
		var curLevel = PlayerPrefs.GetInt("mlc");
		if (curLevel >= levelToPass) {
			return "Click To Open";
		}

		return "Win Level " + GetLevelByProgress(GetCollectedProgress());
	}

	public static bool CanBeCollected() {

		var currentProgress = PlayerPrefs.GetInt("mlc");
		var levelToCollect = GetLevelByProgress(GetCollectedProgress());

		return currentProgress >= levelToCollect;
	}

	public static List<SinglePrize> GetCollectPrize() {

		if (!CanBeCollected()) {
			return null;
		}

		// The integer Random.Range excludes its maximum, so each index is 0 to 2 and every prize
		// list needs at least three entries.
		var boostIndexNonObj = Random.Range(0, 3);
		var boostIndex = Random.Range(0, 3);
		var coinIndex = Random.Range(0, 3);

		return new List<SinglePrize>() {
			PrizeManager.GetNonPlayObjectsBoosts()[boostIndexNonObj],
			PrizeManager.GetPlayObjectsBoosts()[boostIndex],
			PrizeManager.GetCoins()[coinIndex],
		};
	}

}
