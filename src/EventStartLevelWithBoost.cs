/*
 * Start-with-boost event: each level won for the first time in a row, while the event is open,
 * adds one step of progress, up to three; StartGamePanel.PlayLevel then starts normal levels with
 * boost A from step 1, B from step 2 and C from step 3. A loss, restart or exit resets it, and so
 * does a new event id. Kept in PlayerPrefs under "stWB" + {PiS, Prog}.
 */
using UnityEngine;

public class EventStartLevelWithBoost
{
	private const string eventPref = "stWB";
	private const int maxProgress = 3;

	public static int GetEventID()
	{
		return EventsManager.GetEventsTimes()[Common.EGAME_MODE.START_WITH_BOOSTER].GetEventId();
	}

	public static bool IsOpen()
	{
		return EventsManager.GetEventsTimes()[Common.EGAME_MODE.START_WITH_BOOSTER].GetIsEventOpen();
	}

	public static int GetProgress()
	{
		if (PlayerPrefs.GetInt(eventPref + "PiS") != GetEventID())
			return 0;
		return PlayerPrefs.GetInt(eventPref + "Prog");
	}

	public static void AddProgress(int levelNumber)
	{
		if (!IsOpen())
			return;
		int progress = GetProgress();
		PlayerPrefs.SetInt(eventPref + "PiS", GetEventID());
		PlayerPrefs.SetInt(eventPref + "Prog", Mathf.Min(progress + 1, maxProgress));
	}

	public static void ResetProgress()
	{
		PlayerPrefs.SetInt(eventPref + "Prog", 0);
	}
}
