/*
 * Runs a bonus-levels event on the map: it downloads event levels from a server, caches them in
 * PlayerPrefs through BonusEventDataStorage, and shows the next unfinished set of levels as
 * buttons. ManageStart subscribes to the static OnDataArrived event and requests data. The reply
 * callback saves each level and calls OnNewDataReady, which resets saved progress and reshuffles
 * the set order when the event ID changes. Start picks the set at position last-won + 1 in the
 * shuffled order. It grants prizes and moves on when every level of that set has stars, and
 * otherwise fills the level buttons.
 */
using System.Linq;
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class BonusEventHandler : MonoBehaviour, IManageStart
{
    /// <summary>
    /// Prefix for this class's PlayerPrefs keys: "PiL" holds the last seen event ID, "SW" the last
    /// set won, "SRO" the shuffled set order, and "Pi", "PiA", "PiB", "PiC" the prize roll.
    /// </summary>
    private const string prefs = "BonusLevelsEvent";
    private List<SinglePrize> currentPrizes;
    public EventLevelButton[] buttons;
    public GameObject NewLevelsMessage;
    public GameObject WinEventPanel;
    public Image[] WinEventImages;
    public Text[] WinEventTexts;
    /// <summary>
    /// Static, so it is shared by every instance; once a reply has been handled it stays false and
    /// later GetData calls return before sending a request.
    /// </summary>
    public static bool INVALID_DATA = true;

    private static Action<string> dataHandler;

    /// <summary>
    /// Static, so handlers from any instance fire when a new event ID arrives; each instance adds
    /// itself in ManageStart and removes itself in OnDisable.
    /// </summary>
    private static event Action OnDataArrived;

    public void ManageStart()
    {
        OnDataArrived += OnNewDataArrivedClose;
        GetData();
    }

    public int Priority()
    {
        return 1;
    }

    public void GetData()
    {
        if (!INVALID_DATA)
        {
            return;
        }

        // Passed as the last callback of ServerCallNew; it schedules this component's GetData
        // method again after 30 seconds, unless the component has been destroyed, which Unity's
        // overloaded null check detects.
        Action GetData = delegate() {
            if (this == null)
                return;
            Invoke("GetData", 30);
        };

        Action<string> OnDataReceived = delegate (string data)
        {
            INVALID_DATA = false;

            // Expected reply: parts split by '|', the first "x^showCount^maxSets" and each further
            // one "levelID^set^json". Example "x^7^3|1^2^{...}" stores level 1 in set 2 under data
            // ID 7, with 3 sets. Replies of three characters or fewer are ignored, though
            // INVALID_DATA is already cleared by then.
            if (data.Length > 3)
            {
                string[] parts = data.Split('|');

                if (parts.Length > 0 && parts[0].Contains("^"))
                {
                    string[] regionDataParts = parts[0].Split('^');

                    if (regionDataParts.Length == 3)
                    {                       
                        int showCount = int.Parse(regionDataParts[1]);
                        int maxlevelsSets = int.Parse(regionDataParts[2]);
                        // Clears all cached levels before the loop saves new ones, so the cache
                        // holds only this reply's levels.
                        BonusEventDataStorage.OnNewDataArrived(showCount);

                        if (parts.Length > 1)
                        {
                            for (int i = 1; i < parts.Length; i++)
                            {
                                if (parts[i].Contains("^"))
                                {
                                    string[] levelDataParts = parts[i].Split('^');

                                    if (levelDataParts.Length == 3)
                                    {
                                        int levelID = int.Parse(levelDataParts[0]);
                                        int levelSet = int.Parse(levelDataParts[1]);
                                        string levelJson = levelDataParts[2];
                                        BonusEventDataStorage.SaveLevel(levelID, levelSet, levelJson);
                                    }
                                }
                            }

                            // Only reached when at least one level part followed the header.
                            OnNewDataReady(maxlevelsSets);
                        }
                    }
                }
            }
        };

        string listName = "bonues_levels_get.php";
        string url = "https://levels.example/bbls/" + listName;
        WWWForm form = new WWWForm();
        form.AddField("GID", ((int)ProjectSelector.instance.CurrentGameType).ToString());
        
        AnalyticsHandler.instance.StartCoroutine(AnalyticsHandler.instance.ServerCallNew(url, form, OnDataReceived, GetData));
    }

    private static void OnNewDataReady(int maxlevelsSets)
    {
        // The stored data ID was just set to the reply's show count, so a mismatch with the last
        // seen ID marks a new event: open panels close, stars and won sets are cleared, and a
        // fresh set order is drawn.
        if (GetEventID() != GetLastEventID())
        {
            if (OnDataArrived != null)
            {
                OnDataArrived();
            }

            ResetProgress();
            SetLastSetWon(0);
            PlayerPrefs.SetInt(prefs + "PiL", GetEventID());

            SetRandomSetsOrder(maxlevelsSets);
        }

        // Runs after every accepted reply, whether or not the event changed.
        if (MapUIPositioner.instance != null)
        {
            MapUIPositioner.instance.Start();
        }
    }

    /// <summary>
    /// Shuffles set numbers 1..maxlevelsSets by repeatedly removing a random remaining entry, then
    /// appends maxlevelsSets + 1 and stores the result joined by '^'. Example with 3 sets: a draw
    /// order 2, 3, 1 saves "2^3^1^4".
    /// </summary>
    private static void SetRandomSetsOrder(int maxlevelsSets)
    {
        List<int> normalOrder = new List<int>();

        for (int i = 1; i <= maxlevelsSets; i++)
        {
            normalOrder.Add(i);
        }

        List<int> randomOrder = new List<int>();

        while (normalOrder.Count > 0)
        {
            int RandomId = UnityEngine.Random.Range(0, normalOrder.Count);
            randomOrder.Add(normalOrder[RandomId]);
            normalOrder.RemoveAt(RandomId);
        }

        randomOrder.Add(maxlevelsSets + 1);// little safty"fix"
        string saveString = string.Empty;

        for (int i = 0; i < randomOrder.Count; i++)
        {
            saveString += randomOrder[i].ToString();
            if (i != randomOrder.Count -1)
            {
                saveString += "^";
            }
        }

        PlayerPrefs.SetString(prefs + "SRO", saveString);
    }

    /// <summary>
    /// Parses the "SRO" string back into a list; returns an empty list when nothing was saved.
    /// </summary>
    private static List<int> GetRandomSetsOrder()
    {
        List<int> result = new List<int>();
        string rawString = PlayerPrefs.GetString(prefs + "SRO");
        
        if (rawString.Length == 0)
        {
            return result;
        }

        string[] data = rawString.Split('^');
        for (var i = 0; i < data.Length; i++)
        {
            result.Add(int.Parse(data[i]));
        }

        return result;
    }

    /// <summary>
    /// Maps a 1-based position to the set number at that position in the shuffled order. With the
    /// order 2, 3, 1, 4, position 1 gives set 2; a position past the end gives 999999 instead of
    /// throwing.
    /// </summary>
    private static int GetConvertedSetID(int normalID)
    {
        List<int> randomSet = GetRandomSetsOrder();

        if (randomSet.Count > normalID -1)
        {
            return randomSet[normalID -1];
        }

        return 999999; // placeholder to avoid out of range in case "max set count" is wrong on the server 
    }

    /// <summary>
    /// True when the set after the last one won, in shuffled order, has at least one cached level;
    /// this is the same test Start begins with.
    /// </summary>
    public static bool CanShowEventButton()
    {
        int targetID = GetLastSetWon() + 1;
        int convertedTarget = GetConvertedSetID(targetID);
        List<BonusLevel> levelsSet = BonusEventDataStorage.GetSortedLevelsBySet(convertedTarget);

        if (levelsSet.Count == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    private int GetStarsCount(int levelId)
    {
        // Stars are read per level ID under the bonus-event mode prefix; a level never played
        // reads 0.
        return PlayerPrefs.GetInt("lsta" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.BONUS_LEVELS_EVENT) + levelId);
    }

    private static int GetEventID()
    {
        return BonusEventDataStorage.GetStorageDataID();
    }

    private static int GetLastEventID()
    {
        return PlayerPrefs.GetInt(prefs + "PiL");
    }

    private static int GetLastSetWon()
    {
        return PlayerPrefs.GetInt(prefs + "SW");
    }

    private static void SetLastSetWon(int set)
    {
        PlayerPrefs.SetInt(prefs + "SW", set);
    }

    /// <summary>
    /// Hides this panel when a new event arrives; the null checks cover an instance that has
    /// already been destroyed.
    /// </summary>
    private void OnNewDataArrivedClose()
    {
        if (this != null && gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }


    private void OnDisable()
    {
        OnDataArrived -= OnNewDataArrivedClose;
    }

    /// <summary>
    /// Works on the set after the last one won. With no cached levels for it, both the panel and
    /// the new-levels message are hidden. Otherwise prizes are rolled first, because CheckWin hands
    /// out currentPrizes. After a win, Start runs again so the following set is checked the same
    /// way, until it reaches a set that is unfinished or empty.
    /// </summary>
    private void Start()
    {
        int targetID = GetLastSetWon() + 1;
        int convertedTarget = GetConvertedSetID(targetID);
        List<BonusLevel> levelsSet = BonusEventDataStorage.GetSortedLevelsBySet(convertedTarget);

        if (levelsSet.Count == 0)
        {
            gameObject.SetActive(false);
            NewLevelsMessage.SetActive(false);
            if (MapUIPositioner.instance != null)
            {
                MapUIPositioner.instance.Start();
            }
        }
        else
        {
            SetPrizeList();
            if (CheckWin(targetID, levelsSet.Count))
            {
                NewLevelsMessage.SetActive(true);
                Start();
            }
            else
            {
                SetLevelButtons(levelsSet);
            }
        }
    }

    /// <summary>
    /// Clears the "lsta" and "lsco" keys for level IDs 1 to 40 under the bonus-event prefix, plus
    /// its "mlc" key; keys for higher level IDs are left alone.
    /// </summary>
    private static void ResetProgress()
    {
        PlayerPrefs.DeleteKey("mlc" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.BONUS_LEVELS_EVENT));
        PlayerPrefs.DeleteKey("mlc" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.BONUS_LEVELS_EVENT));
        for (int i = 1; i <= 40; i++)
        {
            PlayerPrefs.DeleteKey("lsta" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.BONUS_LEVELS_EVENT) + i);
            PlayerPrefs.DeleteKey("lsco" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.BONUS_LEVELS_EVENT) + i);
        }
    }

    /// <summary>
    /// Button i gets position i + 1 and the level at index i; the copy in id keeps each delegate
    /// bound to its own index rather than to the loop variable. The buttons array must hold at
    /// least as many entries as the set has levels.
    /// </summary>
    private void SetLevelButtons(List<BonusLevel> levelsSet)
    {
        for (int i = 0; i < levelsSet.Count; i++)
        {
            int id = i;
            buttons[id].SetLevel(
                id + 1,
                levelsSet[id].id,
                null,
                null,
                GetStarsCount,
                delegate
                {
                    return levelsSet[id].levelData;
                }
            );
            buttons[id].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Prize indices (each 0 to 2, since the integer Range excludes 3) are rolled only when the
    /// stored "Pi" differs from the last set won. The same three prizes therefore survive restarts
    /// until a set is won, and the -1 default forces a roll the first time.
    /// </summary>
    private void SetPrizeList()
    {
        if (PlayerPrefs.GetInt(prefs + "Pi", -1) != GetLastSetWon())
        {
            PlayerPrefs.SetInt(prefs + "Pi", GetLastSetWon());
            PlayerPrefs.SetInt(prefs + "PiA", UnityEngine.Random.Range(0, 3));
            PlayerPrefs.SetInt(prefs + "PiB", UnityEngine.Random.Range(0, 3));
            PlayerPrefs.SetInt(prefs + "PiC", UnityEngine.Random.Range(0, 3));
        }


        int a = PlayerPrefs.GetInt(prefs + "PiA");
        int b = PlayerPrefs.GetInt(prefs + "PiB");
        int c = PlayerPrefs.GetInt(prefs + "PiC");

        currentPrizes = new List<SinglePrize>();
        currentPrizes.Add(PrizeManager.GetNonPlayObjectsBoosts()[a]);
        currentPrizes.Add(PrizeManager.GetPlayObjectsBoosts()[b]);
        currentPrizes.Add(PrizeManager.GetCoins()[c]);
    }

    /// <summary>
    /// Counts level IDs 1..levelsCount with at least one star; a win needs all of them. On a win
    /// each rolled prize is given once and shown, and the OK button's listeners are replaced so
    /// repeated wins do not stack handlers.
    /// </summary>
    private bool CheckWin(int setID, int levelsCount)
    {
        int starsCount = 0;

        for (int i = 0; i < levelsCount; i++)
        {
            int levelID = i + 1;
            
            int currStarsGet = GetStarsCount(levelID);
            if (currStarsGet > 0)
            {
                starsCount++;
            }
        }

        bool win = starsCount == levelsCount;

        if (!win)
        {
            return false;
        }

        for (int i = 0; i < currentPrizes.Count; i++)
        {
            currentPrizes[i].giveOneAction(1);
            WinEventImages[i].sprite = currentPrizes[i].BoostSprite;
            WinEventTexts[i].text = currentPrizes[i].Name;
        }

        WinEventPanel.SetActive(true);
        WinEventPanel.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
        WinEventPanel.GetComponentInChildren<Button>(true).onClick.AddListener(OnClickOkPrize);

        // Advancing the won set before SetPrizeList makes the "Pi" check differ, so the next set
        // gets a fresh prize roll; progress is cleared last so the next set starts with no stars.
        SetLastSetWon(setID);
        SetPrizeList();

        ResetProgress();

        return true;
    }

    /// <summary>
    /// Ignored while a menu panel is open; otherwise switches the global game mode to the bonus
    /// event before showing the panel.
    /// </summary>
    public void OpenOnClick()
    {
        if (MenuPanel.CurrentlyIn != null)
        {
            return;
        }
        Audio.instance.playSound("Click", 0.05f);
        Common.GAME_MODE = Common.EGAME_MODE.BONUS_LEVELS_EVENT;
        gameObject.SetActive(true);
    }

    public void CloseOnClick()
    {
        if (MenuPanel.CurrentlyIn != null)
        {
            return;
        }
        Audio.instance.playSound("Click", 0.05f);
        Common.GAME_MODE = Common.EGAME_MODE.NORMAL;
        gameObject.SetActive(false);
    }

    public void OnClickOkPrize()
    {
        WinEventPanel.SetActive(false);
        Audio.instance.playSound("Click", 0.05f);
    }
}

/// <summary>
/// Caches the event's levels in PlayerPrefs: "bonuslevelsC" holds the count and "bonuslevelsC1" to
/// "bonuslevelsCn" each hold "levelID^set^json".
/// </summary>
public class BonusEventDataStorage
{ 
        /// <summary>
        /// Stores dataID as the event ID, then deletes every cached level slot and resets the count
        /// to zero.
        /// </summary>
        public static void OnNewDataArrived(int dataID)
        {
            PlayerPrefs.SetInt("bonuslevelsID", dataID); 
            
            int currCount = GetCurrentLevelsCount();
            for (int i = 1; i <= currCount; i++)
            {
                DeleteLevelData(i);
            }
            SetCurrentLevelsCount(0);
        }

        public static int GetStorageDataID()
        {
            return PlayerPrefs.GetInt("bonuslevelsID");
        }

        private static int GetCurrentLevelsCount()
        {
            return PlayerPrefs.GetInt("bonuslevelsC");
        }

        private static void SetCurrentLevelsCount(int i)
        {
            PlayerPrefs.SetInt("bonuslevelsC", i);
        }

        private static void DeleteLevelData(int i)
        {
            PlayerPrefs.DeleteKey("bonuslevelsC" + i);
        }

        private static void InternalSaveLevel(int id, string data)
        {
            PlayerPrefs.SetString("bonuslevelsC" + id, data);
        }

        private static string InternalGetLevel(int id)
        {
            return PlayerPrefs.GetString("bonuslevelsC" + id);
        }

        /// <summary>
        /// Appends at the next slot, so slots are numbered 1..n in arrival order whatever the
        /// levelID is.
        /// </summary>
        public static void SaveLevel(int levelID, int levelSet, string levelJson)
        {
            int count = GetCurrentLevelsCount();
            int target = count + 1;
            
            SetCurrentLevelsCount(target);

            string toSave = levelID + "^" + levelSet + "^" + levelJson;
            InternalSaveLevel(target, toSave);
        }

        /// <summary>
        /// Scans all cached slots and keeps the entries of the requested set. It then bubble-sorts
        /// them by level ID, stepping from the end toward the front and repeating until a pass
        /// makes no swap. Example IDs 5, 2, 9: the first pass swaps 2 and 5 to give 2, 5, 9, and
        /// the second pass makes no swap and ends.
        /// </summary>
        public static List<BonusLevel> GetSortedLevelsBySet(int levelSet)
        {
            List<BonusLevel> result = new List<BonusLevel>();

            for (int i = 1; i <= GetCurrentLevelsCount(); i++)
            {
                string level = InternalGetLevel(i);
                string[] split = level.Split('^');
                int id = int.Parse(split[0]);
                int set = int.Parse(split[1]);
                string dataJson = split[2];
                if (set == levelSet)
                {
                    result.Add(new BonusLevel(id, set, dataJson));
                }
            }

            bool needSort;
            do
            {
                needSort = false;
                for (int i = result.Count - 1; i >= 1; i--)
                {
                    BonusLevel a = result[i];
                    BonusLevel b = result[i - 1];

                    if (a.id < b.id)
                    {
                        result[i - 1] = a;
                        result[i] = b;
                        needSort = true;
                    }
                }
            } while (needSort);

            return result;
        }    
}

public class BonusLevel
{
    public int id;
    public int set;
    public string levelData;

        public BonusLevel(int id, int set, string levelData)
        {
            this.id = id;
            this.set = set;
            this.levelData = levelData;
        }
}
