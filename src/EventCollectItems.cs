/*
 * Runs a collect-item event whose target rotates through three boosts. Progress, the target item
 * id and event ids are stored in PlayerPrefs under keys that start with "colITEM". When the event
 * button is clicked and EventsManager reports an event id other than the last one started,
 * progress is reset and the target moves to the next item; a CountEventPanelData is then built and
 * handed to CountEventPanel. The panel's OnCollect callback grants prizes and records the won id
 * that GetDidWinAndCollectReward checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventCollectItems : MonoBehaviour
{
    private const string eventPref = "colITEM";
    /// <summary>
    /// Caches the stored target item; -1 means it has not been read yet.
    /// </summary>
    private static int chachedItemId = -1;
    static System.Action onClicked;
    public static int GetEventID()
    {
        return EventsManager.GetEventsTimes()[Common.EGAME_MODE.COLLECT_ITEM_EVENT].GetEventId();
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

    public static void AddProgress(int id)
    {
        // Only the current target item counts, and each call adds one.
        if (id != GetItemID())
            return;
        if (PlayerPrefs.GetInt("mlc") < 2)
            return;
        PlayerPrefs.SetInt(eventPref + "Prog", GetProgress() + 1);
    }
    public static int GetProgress()
    {
        return PlayerPrefs.GetInt(eventPref + "Prog");
    }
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
            ChangeItemID();
        }
        int ide = GetItemID();
        // The item id indexes both these names and InGameBoostSprits, so it must stay within 0 to
        // 2.
        string item = new string[] { "Missle", "Bomb", "Disco", }[ide];
        int neededAmount = 50;
        // Clamping keeps the text and bar at 50/50 at most, and canCollect needs exactly the
        // clamped 50. For example, 20 collected items give a bar fill of 0.4.
        int CollectedItems = GetProgress() > neededAmount ? neededAmount : GetProgress();

        CountEventPanelData data = new CountEventPanelData();
        data.title = "Collect " + item + " Event";
        data.description = "Collect " + neededAmount + " " + item + " without losing";

        data.icons = new Sprite[] { null, ReferanceHandler.instance.InGameBoostSprits[ide], null };
        data.iconsTexts = new string[] { string.Empty, " new " + item + " collected " + CollectedItems + "/" + neededAmount + " in new levels", string.Empty };
        data.barFillPrecent = (((float)CollectedItems) / ((float)neededAmount));

        data.canCollect = (neededAmount == CollectedItems);

        data.OnCollect = () =>
        {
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
            // Old listeners are removed first so the shared close button does not collect one
            // extra handler per collect.
            prizePanel.gameObject.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.RemoveAllListeners();
            prizePanel.gameObject.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.AddListener(() =>
            {
                prizePanel.gameObject.SetActive(false);
                Audio.instance.playSound("Click", 0.05f);
            });
            // Recording the won id makes GetDidWinAndCollectReward return true for the rest of
            // this event.
            SetLastWonID();
            MapUIPositioner.instance.CollectItemsEventButton.SetActive(false);
            MapUIPositioner.instance.Start();
        };
        CountEventPanel.instance.SetUp(data);
    }

    static int GetItemID()
    {
        // A missing key yields -1, so the first ChangeItemID stores (-1 + 1) % 3 = 0.
        if (chachedItemId == -1)
            chachedItemId = PlayerPrefs.GetInt(eventPref + "IID", -1);
        return chachedItemId;
    }
    static int GetMaxItemsID()
    {
        return 3;
    } 
    static void ChangeItemID()
    {
        // Advances the target cyclically, 0 → 1 → 2 → 0, and then refreshes the cache from
        // PlayerPrefs.
        PlayerPrefs.SetInt(eventPref + "IID", (GetItemID() + 1) % GetMaxItemsID());
        chachedItemId = PlayerPrefs.GetInt(eventPref + "IID");
    }
}
