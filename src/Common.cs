/*
 * Holds the game mode as shared static state and turns it into a map scene name, a mode prefix,
 * and flags for hearts and tutorials. The same component also handles clicks on the map screen and
 * keeps the currency label in step with the "cur" value in PlayerPrefs. Awake publishes the
 * instance. Start then fills the label and hides the listed objects when IAP is inactive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Common : MonoBehaviour {

    /// <summary>
    /// The helpers below map only some of these modes. Any mode they don't list falls back to the
    /// NORMAL result.
    /// </summary>
    public enum EGAME_MODE {
        NORMAL,
        TREE_EVENT,
        HILL_EVENT,
        BONUS_LEVELS_EVENT,
        COMPLETE_LEVELS_EVENT,
        COLLECT_STARS_EVENT,
        START_WITH_BOOSTER,
        COLLECT_ITEM_EVENT,
        TOP_SCORE_WEB_EVENT,
        COLLET_STARS_CHEST_EVENT,
        COMPLETE_LEVELS_CHEST_EVENT
    }

    /// <summary>
    /// This is static, so it persists across scene loads. Every helper reads it, so it must be set
    /// before they are called, as OnClickHillEventButton does.
    /// </summary>
    public static EGAME_MODE GAME_MODE = EGAME_MODE.NORMAL;
    public static Common instance;

    public Text CurrencyText;

    public List<GameObject> disableOnNopIAP;

    /// <summary>
    /// For example, HILL_EVENT gives "HillEventMap", while BONUS_LEVELS_EVENT falls through to
    /// "Map".
    /// </summary>
    public static string GetMapSceneName()
    {
        if (GAME_MODE == EGAME_MODE.NORMAL)
        {
            return "Map";
        }
        if (GAME_MODE == EGAME_MODE.TREE_EVENT)
        {
            return "TreeEventMap";
        }
        if (GAME_MODE == EGAME_MODE.HILL_EVENT)
        {
            return "HillEventMap";
        }
        return "Map";
    }

    public static bool IsHeartsActive()
    {
        return (GAME_MODE == EGAME_MODE.TREE_EVENT || GAME_MODE == EGAME_MODE.HILL_EVENT);
    }
   

    public static string GetCurrentGameModePrefix()
    {
        return GetSpecificGameModePrefix(Common.GAME_MODE);
    }
    /// <summary>
    /// NORMAL and unlisted modes such as COLLECT_STARS_EVENT both return an empty string, so the
    /// prefix alone cannot tell them apart.
    /// </summary>
    public static string GetSpecificGameModePrefix(EGAME_MODE mode)
    {
        if (mode == EGAME_MODE.NORMAL)
        {
            return string.Empty;
        }
        if (mode == EGAME_MODE.TREE_EVENT)
        {
            return "te";
        }
        if (mode == EGAME_MODE.HILL_EVENT)
        {
            return "he";

        }
        if (mode == EGAME_MODE.BONUS_LEVELS_EVENT)
        {
            return "ble";
        }
        if (mode == EGAME_MODE.TOP_SCORE_WEB_EVENT)
        {
            return "tsew";
        }
        return string.Empty;
    }

    public static bool CanShowTutorial()
    {
        return GAME_MODE == EGAME_MODE.NORMAL;
    }

    //MAP
    public void OnClickDailyBonusButton()
    {
        DailyRewardPanel.instance.DailyRewardButtonOnClick();
    }
    public void OnClickStarterPackButton(GameObject specialOffer)
    {
        IAPPanel.instance.OnClickSpecialOfferShow(specialOffer);
    }
    public void OnClickHillEventButton()
    {
        // The mode must be set before LoadScene so that GetMapSceneName picks "HillEventMap". In
        // the other order, the previous mode's map would load.
        GAME_MODE = EGAME_MODE.HILL_EVENT;
        UnityEngine.SceneManagement.SceneManager.LoadScene(GetMapSceneName());
    }

    void Awake () {
        // The last Common to wake becomes the instance that other classes reach.
        instance = this;
	}

    void Start()
    {
        // With ignoreLastDelta, the label skips the animation and shows the balance minus the last
        // animated delta.
        RefreshCurrency(0, true);

        if (!AnalyticsHandler.instance.IsIAPActive()) {
            for (int i = 0; i < disableOnNopIAP.Count; i++) {
                // Null entries in the list are skipped.
                if (disableOnNopIAP[i] != null) {
                    disableOnNopIAP[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A delta of zero or less updates the label at once. A positive delta plays the coin animation
    /// toward the label and passes getter as its callback, so the new total appears only
    /// afterwards.
    /// </summary>
    public void RefreshCurrency(int delta,bool ignoreLastDelta=false)
    {
        if (CurrencyText != null)
        {
            if (ignoreLastDelta)
            {
                // For example, with cur = 500 and lastDelta = 50, the label shows 450.
                CurrencyText.text = string.Empty + (PlayerPrefs.GetInt("cur") - SpinnigCoinsAnim.lastDelta);
                return;
            }
            // The getter reads PlayerPrefs when it runs, not when it is created, so it shows
            // whatever balance is stored by then.
            System.Action getter = () => { CurrencyText.text = PlayerPrefs.GetInt("cur").ToString(); };

            if (delta <= 0)
            {
                getter();
            }
            else
            {
                SpinnigCoinsAnim.instance.Show(delta, Vector3.zero, CurrencyText.transform.position, getter, null);
            }
            
        }

    }

    public void OnClickOpenShop()
    {
        // Nothing happens while any menu panel is open or IAP is inactive. The click sound plays
        // only when the shop opens.
        if(MenuPanel.CurrentlyIn!=null || !AnalyticsHandler.instance.IsIAPActive())
        {
            return;
        }
        Audio.instance.playSound("Click", 0.05f);
        IAPPanel.instance.Show();
    }
    public void PrivacyPolicyOnClick()
    {
        Application.OpenURL( "https://appdata.example/privacy/doc.html");
    }
    public void MapMenuOnClick()
    {
        if (MenuPanel.CurrentlyIn == null)
        {
            MapMenuPanel.instance.Show();
        }
    }
}
