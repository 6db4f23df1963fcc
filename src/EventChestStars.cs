/*
 * Keeps the progress of a star-collecting chest event in PlayerPrefs under keys that start with
 * "colSTARchest". The ids of the event last started and last won are stored next to it and
 * compared with the current event id from EventsManager. AddProgress raises the count,
 * GetProgressButtonString shows it, and once it reaches 40 GetCollectPrize returns three random
 * prizes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventChestStars : MonoBehaviour
{
    public static int LastWinStarsDelta;
    private const string eventPref = "colSTARchest";
    public const int needToCollect = 40;
    public static int LastWinLevel = 0;

    public static int GetEventID()
    {
        return EventsManager.GetEventsTimes()[Common.EGAME_MODE.COLLET_STARS_CHEST_EVENT].GetEventId();
    }

    static int GetLastStartedID()
    {
        return PlayerPrefs.GetInt(eventPref + "PiS");
    }
    static void SetLastStartedID()
    {
        PlayerPrefs.SetInt(eventPref + "PiS", GetEventID());
    }
    public static bool GetDidWinAndCollectReward()
    {
        return GetLastWonID() == GetEventID();
    }
    static int GetLastWonID()
    {
        return PlayerPrefs.GetInt(eventPref + "PiW");
    }
    static void SetLastWonID()
    {
        PlayerPrefs.SetInt(eventPref + "PiW", GetEventID());
    }

    public static void AddProgress(int amount)
    {
        if (amount <= 0)
            return;

        // Amounts are dropped while the stored "mlc" value is below 2.
        if (PlayerPrefs.GetInt("mlc") < 2)
            return;
        PlayerPrefs.SetInt(eventPref + "Prog", GetProgress() + amount);
    }
    public static int GetProgress()
    {
        return PlayerPrefs.GetInt(eventPref + "Prog");
    }
    public static void ResetProgress()
    {
        PlayerPrefs.SetInt(eventPref + "Prog", 0);
    }
    public static string GetProgressButtonString(int delta)
    {
        // delta lets the caller include stars not yet added. Progress 30 with delta 12 gives 42,
        // which is at least 40, so the button reads "Click To Open". Progress 30 with delta 5
        // reads "Collect 35/40" above "Stars".
        int amount = GetProgress() + delta;

        if (amount >= needToCollect)
            return "Click To Open";
        else
            return "Collect " + amount + "/" + needToCollect + "\nStars";
    }
    public static bool CanBeCollected()
    {
        // Progress is clamped to 40 before the comparison, so any value of 40 or more is
        // collectable. For example, 55 becomes 40 and returns true, while 39 returns false.
        int CollectedItems = GetProgress() > needToCollect ? needToCollect : GetProgress();
        var res = needToCollect == CollectedItems;
        return res;
    }

    public static List<SinglePrize> GetCollectPrize()
    {
        if (!CanBeCollected())
            return null;

        // The int overload of Random.Range excludes its upper bound, so each index is 0, 1 or 2,
        // one for each prize list.
        int a = Random.Range(0, 3);
        int b = Random.Range(0, 3);
        int c = Random.Range(0, 3);
        return new List<SinglePrize>()
        {
            PrizeManager.GetNonPlayObjectsBoosts()[a],PrizeManager.GetPlayObjectsBoosts()[b],PrizeManager.GetCoins()[c],
        };
    }
}
