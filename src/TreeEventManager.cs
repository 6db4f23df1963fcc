/*
 * Tree event progress, kept in PlayerPrefs: the highest tree level won is "mlc" under the tree
 * mode's prefix ("mlcte"), and "TreeEventPiW" holds the id of the event whose reward was collected.
 * Leaving or restarting a level drops the progress (PauseGamePanel).
 */
using UnityEngine;

public class TreeEventManager
{
	private const string eventPref = "TreeEvent";

	public static int GetEventID()
	{
		return EventsManager.GetEventsTimes()[Common.EGAME_MODE.TREE_EVENT].GetEventId();
	}

	public static bool GetDidWinAndCollectReward()
	{
		return PlayerPrefs.GetInt(eventPref + "PiW") == GetEventID();
	}

	public static int GetMaxLevelCompleted()
	{
		return PlayerPrefs.GetInt("mlc" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.TREE_EVENT));
	}

	public static void ResetProgress()
	{
		PlayerPrefs.DeleteKey("mlc" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.TREE_EVENT));
	}
}
