/*
 * Drives the hill event scene, a run of 15 levels. Completion, stars and gathered coins are stored
 * in PlayerPrefs keys built from the current game-mode prefix or starting with "HillEvent". Start
 * resets that state when EventsManager reports a new event id and lays out the level buttons. It
 * then adds the coins from the last win and either pays out the total once level 15 is done or
 * plays a chest animation for the new coins. Update polls the event timer twice a second and shows
 * a forced exit panel once the event closes; ExitEventOnClick returns to the normal map scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EventHillManager : MonoBehaviour
{
    public EventLevelButton[] buttons;
    private const string eventPref = "HillEvent";
    private int maxLevelCompleted = 0;
    public GameObject WinEventPanel;
    public Image[] WinEventImages;
    public Text[] WinEventTexts;
    public GameObject ForceExitPanel;
    public Text TreeMapTime;
    public MenuPanel InstructionsPanel;
    public Transform Chest;
    public GameObject StarCoinEffect;
    public GameObject Blocker;
    public Text CollectedCoinsText;
    /// <summary>
    /// Other code sets this before the scene loads. Start adds it to the stored coins and zeroes
    /// it, so reloading the scene does not add it twice.
    /// </summary>
    public static int LastWinStarsDelta;
    /// <summary>
    /// Starting at -1 lets the first Update run its check at once.
    /// </summary>
    private float lastTime = -1;

    public static int GetEventID()
    {
        return EventsManager.GetEventsTimes()[Common.EGAME_MODE.HILL_EVENT].GetEventId();
    }

    public static bool GetDidWinAndCollectReward()
    {
        return PlayerPrefs.GetInt(eventPref + "PiW") == GetEventID();
    }

    public static int GetLastEnteredID()
    {
        return PlayerPrefs.GetInt(eventPref + "PiL");
    }

    public static int GetMaxLevelCompleted()
    {
        return PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
    }

    private void Start()
    {
        // Restores normal time scale so that WaitForSeconds in the chest coroutine, which uses
        // scaled time, runs at real speed.
        Time.timeScale = 1;
        if (GetEventID() != GetLastEnteredID())
        {
            ResetProgress();
        }

        // The entered id is stamped after the check, so the reset runs only on the first entry of
        // each event.
        PlayerPrefs.SetInt(eventPref + "PiL", GetEventID());
        maxLevelCompleted = GetMaxLevelCompleted();
        SetLevelButtons();

        // For example, 12 stored coins and a last win of 3 give 15.
        SetCollectedCoins(GetCollectedCoins() + LastWinStarsDelta);
        var thisTimesStars = LastWinStarsDelta;
        LastWinStarsDelta = 0;
        CollectedCoinsText.text = "Collected "+ GetCollectedCoins()+" Coins";
        // CheckWin runs after the coins are added, so the payout includes the last win. When it
        // pays out, the instructions and chest animation are skipped.
        var reachedEnd = CheckWin();
        // Instructions appear only if NeverShowOnClick has not turned them off and the player
        // arrives without new coins.
        if (reachedEnd == false)
            if (PlayerPrefs.GetInt(eventPref + "NSHOW") != 1
                && thisTimesStars == 0)
                InstructionsPanel.Show();

        if (reachedEnd == false)
            StartCoroutine(AddToChest(thisTimesStars));
    }

    int GetCollectedCoins()
    {
        return PlayerPrefs.GetInt(eventPref + "CLC");
    }
    void SetCollectedCoins(int amount)
    {
        PlayerPrefs.SetInt(eventPref + "CLC", amount);
    }

    IEnumerator AddToChest(int lastWinStarsDelta)
    {
        // There is nothing to animate when the last win brought no stars.
        if (lastWinStarsDelta == 0)
            yield break;

        // Blocker stays active for the whole sequence and is turned off only after the chest moves
        // back.
        Blocker.SetActive(true);
        Chest.position = Vector3.zero;
        
        //reset
        for (int i = 1; i <= 3; i++)
        {
            GameObject item = Chest.Find("item" + i).gameObject;
            // Only as many of the three slots as coins won are shown; for example, 2 shows item1
            // and item2.
            item.SetActive(i <= lastWinStarsDelta);
            item.GetComponent<Image>().sprite = ReferanceHandler.instance.Star[0];
        }
        
        yield return new WaitForSeconds(1.5f);
        // Each shown star turns into a coin with a spawned effect, 0.2 s apart.
        for (int i = 1; i <= 3; i++)
        {
            if (i <= lastWinStarsDelta)
            {
                GameObject item = Chest.Find("item" + i).gameObject;
                var fx = Instantiate(StarCoinEffect);
                fx.transform.position = item.transform.position;
                fx.SetActive(true);
                item.GetComponent<Image>().sprite = ReferanceHandler.instance.Coin;
            }
            yield return new WaitForSeconds(0.2f);
        }

        Chest.GetComponent<Animator>().Play("add");
        yield return new WaitForSeconds(0.75f);
        float startTime = Time.time;
        float normalize = 0;
        var currentPos = Chest.localPosition;
        while (normalize < 1)
        {
            // Quadratic ease over 0.7 s: at 0.35 s the normalized time is 0.5, squared to 0.25, so
            // the chest starts slowly and ends at local zero.
            normalize = (Time.time - startTime) / 0.7f;
            normalize = normalize > 1 ? 1 : normalize;
            normalize = normalize * normalize;
            Chest.localPosition = Vector3.Lerp(currentPos, Vector3.zero, normalize);
            yield return null;
        }

        Blocker.SetActive(false);
    }

    void ResetProgress()
    {
        // Clears the mode-prefixed max level, the "lsta" and "lsco" values for levels 1 to 15, and
        // the gathered coins.
        PlayerPrefs.DeleteKey("mlc" + Common.GetCurrentGameModePrefix());
        PlayerPrefs.DeleteKey("mlc" + Common.GetCurrentGameModePrefix());
        for (int i = 1; i <= 15; i++)
        {
            PlayerPrefs.DeleteKey("lsta" + Common.GetCurrentGameModePrefix() + i.ToString());
            PlayerPrefs.DeleteKey("lsco" + Common.GetCurrentGameModePrefix() + i.ToString());
        }
        SetCollectedCoins(0);
    }

    void SetLevelButtons()
    {
        int[] levelsNumbers = GetLevelsNumbers();
        for (int i = 0; i < buttons.Length; i++)
        {
            // Button i shows level i + 1 and plays file level levelsNumbers[i], so there must not
            // be more buttons than the 15 returned entries.
            buttons[i].SetLevel(
                i + 1,
                levelsNumbers[i],
                IsMaxLevel,
                IsLowerOrMaxLevel,
                GetStarsCount, null);
        }
    }
    bool CheckWin()
    {
        // The payout needs all 15 levels done and is given only once per event id.
        if (maxLevelCompleted != 15)
            return false;

        if (PlayerPrefs.GetInt(eventPref + "PiW") == GetEventID())
            return false;

        PlayerPrefs.SetInt(eventPref + "PiW", GetEventID());
        WinEventImages[1].sprite = ReferanceHandler.instance.Coin;
        WinEventTexts[1].text = GetCollectedCoins() +" Coins";

        // All gathered coins are added to the stored "cur" value in one step.
        PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur")+GetCollectedCoins());
        WinEventPanel.SetActive(true);
        return true;

    }
    public void OnClickWinPanelButton()
    {
        ExitEventOnClick();
    }
    public int[] GetLevelsNumbers()
    {
        // The second argument comes from the event id; for example, id 5 gives (5 + 80) * 3 = 255,
        // so it stays fixed for the whole event.
        var levels = RandomLevelsNumbers.GetLevelsNumbers(15,
            (EventHillManager.GetEventID() + 80) * 3, 1);
        return levels.ToArray();
    }
    int GetLastLevelStartIndex()
    {
        return PlayerPrefs.GetInt(eventPref + "LVLI");
    }
    void SetLastLevelStartIndex(int i)
    {
        PlayerPrefs.SetInt(eventPref + "LVLI", i);
    }
    bool IsMaxLevel(int level)
    {
        // With 4 levels completed, level 5 is the next playable one.
        return level == maxLevelCompleted + 1;
    }
    bool IsLowerOrMaxLevel(int level)
    {
        // In that case this is true for levels 1 to 4, the ones already completed.
        return level < maxLevelCompleted + 1;
    }
    int GetStarsCount(int levelId)
    {
        return PlayerPrefs.GetInt("lsta" + Common.GetCurrentGameModePrefix() + levelId.ToString());
    }
    public void ExitEventOnClick()
    {
        Audio.instance.playSound("Click", 0.05f);
        Common.GAME_MODE = Common.EGAME_MODE.NORMAL;
        LevelsMapData.BeforeSceneChange();
        SceneManager.LoadScene(OverRideEvents.instance.GetMapSceneName());
    }

    public void NeverShowOnClick()
    {
        InstructionsPanel.Hide();
        Audio.instance.playSound("Click", 0.05f);
        PlayerPrefs.SetInt(eventPref + "NSHOW", 1);
    }

    private void Update()
    {
        // Throttles the timer check to once every 0.5 s.
        if (Time.time - lastTime < 0.5f)
            return;

        lastTime = Time.time;
        var hillsEvent = EventsManager.GetEventsTimes()[Common.EGAME_MODE.HILL_EVENT];
        var isEventOpen = hillsEvent.GetIsEventOpen();
        if (isEventOpen)
        {
            var timeTillEnd = hillsEvent.GetSecondsToEnd();
            var prefix = "End in ";
            // Negative remaining time is shown as 0.
            TreeMapTime.text = prefix + EventsManager.SecondsToStrings(timeTillEnd > 0 ? timeTillEnd : 0);
        }
        else
        {
            // This is called on every check while the event is closed, so the panel is kept shown.
            OnEventTimeOver();
        }
    }
    void OnEventTimeOver()
    {
        ForceExitPanel.SetActive(true);
    }
}
