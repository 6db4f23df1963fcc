/*
 * Counts distinct levels won during a complete-levels event. The counter, a list of counted level
 * numbers and the event ids are stored in PlayerPrefs under keys that start with "comLVL".
 * AddProgress adds one for each level number not yet in the list. OnClickedEventButton zeroes the
 * counter for a new event id and shows a 10-level goal in CountEventPanel. Collecting grants three
 * random prizes through PrizePanel and records the won event id for GetDidWinAndCollectReward.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventCompleteLevels
{
    private const string eventPref = "comLVL";
    static System.Action onClicked;
    public static int GetEventID()
    {
        return EventsManager.GetEventsTimes()[Common.EGAME_MODE.COMPLETE_LEVELS_EVENT].GetEventId();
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

    public static void AddProgress(int levelNumber)
    {
        // Levels already counted are kept as a "^"-terminated list; for example, "3^7^" after
        // levels 3 and 7.
        string a = PlayerPrefs.GetString(eventPref + "lvls");
        // An empty list has no "^", so the lookup is skipped. Otherwise Split leaves a trailing
        // empty entry that never matches a number.
        if (a.Contains("^"))
        {
            string[] levels = a.Split('^');
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i].Equals(levelNumber.ToString()))
                    return;
            }
        }
        // The level is recorded before the "mlc" check, so a level won while that value is below 2
        // is stored and then skipped on later calls.
        PlayerPrefs.SetString(eventPref + "lvls", a + levelNumber + "^");

        if (PlayerPrefs.GetInt("mlc") < 2)
            return;
        PlayerPrefs.SetInt(eventPref + "Prog", GetProgress() + 1);
    }
    public static int GetProgress()
    {
        return PlayerPrefs.GetInt(eventPref + "Prog");
    }
    /// <summary>
    /// Only the counter is cleared; the level list under "lvls" keeps its entries.
    /// </summary>
    public static void ResetProgress()
    {
        PlayerPrefs.SetInt(eventPref + "Prog", 0);
    }
    public static void OnClickedEventButton()
    {
        if (GetEventID() != GetLastStartedID())
        {
            SetLastStartedID();
            ResetProgress();
        }
        int neededAmount = 10;
        // Progress is clamped to 10. 4 levels show 4/10 and a 0.4 fill, while 12 levels show 10/10
        // and allow collecting.
        int CollectedItems = GetProgress() > neededAmount ? neededAmount : GetProgress();

        CountEventPanelData data = new CountEventPanelData();
        data.title = "Complete Levels Event";
        data.description = "Complete " + neededAmount + " levels without losing";

        data.icons = new Sprite[] { null, ReferanceHandler.instance.EventLevelButtonActive, null };
        data.iconsTexts = new string[] { string.Empty, " new levels completed " + CollectedItems + "/" + neededAmount, string.Empty };
        data.barFillPrecent = (((float)CollectedItems) / ((float)neededAmount));

        data.canCollect = (neededAmount == CollectedItems);

        data.OnCollect = () =>
        {
            // The int overload of Random.Range excludes 3, so each index is 0 to 2.
            int a = Random.Range(0, 3);
            int b = Random.Range(0, 3);
            int c = Random.Range(0, 3);
            List<SinglePrize> prizes = new List<SinglePrize>() {
            PrizeManager.GetNonPlayObjectsBoosts()[a],PrizeManager.GetPlayObjectsBoosts()[b],PrizeManager.GetCoins()[c],
            };
            var prizePanel = PrizePanel.instance;
            for (int i = 0; i < prizes.Count; i++)
            {
                prizes[i].giveOneAction(1);
                prizePanel.Images[i].sprite = prizes[i].BoostSprite;
                prizePanel.Texts[i].text = prizes[i].Name;
            }
            prizePanel.gameObject.SetActive(true);
            // Clearing before adding keeps a single close handler on the reused panel button.
            prizePanel.gameObject.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.RemoveAllListeners();
            prizePanel.gameObject.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.AddListener(() =>
            {
                prizePanel.gameObject.SetActive(false);
                Audio.instance.playSound("Click", 0.05f);
            });
            // Marks the reward as taken for this event id, then hides the map button and runs
            // MapUIPositioner.Start again.
            SetLastWonID();
            MapUIPositioner.instance.CompleteLevelsEventButton.SetActive(false);
            MapUIPositioner.instance.Start();
        };
        CountEventPanel.instance.SetUp(data);
    }
}
