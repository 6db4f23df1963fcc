/*
 * A piggy-bank panel that keeps a coin count under "pigc", capped at 100, and shows text by tier:
 * below 50, 50 to 99, and full. Buying with 50 or more coins goes through IAPMobile with a
 * callback that credits the coins to "cur", marks the bank claimed and hides the map button. Below
 * 50, the buy button just closes the panel. Hide calls GameActionManager.Next, which ties the
 * panel to the action queue that the map button checks before opening it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PiggyBankPanel : MonoBehaviour, IManageStart
{
    public static PiggyBankPanel instance;
    public const int PiggyBankLevel = 45;
    public const int MaxCoins = 100;
    public const int MinCoinsCollect = 50;
    public List<GameObject> descriptionText;
    public List<GameObject> ButtonText;
    public UnityEngine.UI.Text CoinsText;

    public void ManageStart()
    {
        // instance is set only here, so other classes can reach the panel only after ManageStart
        // has run.
        instance = this;
    }

    public int Priority()
    {
        return 0;
    }

    private void SetUI()
    {
        int coins = GetCoins();
        descriptionText[0].SetActive(coins < MinCoinsCollect);
        descriptionText[1].SetActive(coins < MaxCoins && !(coins < MinCoinsCollect));
        descriptionText[2].SetActive(coins == MaxCoins);
        ButtonText[0].SetActive(coins < MinCoinsCollect);
        ButtonText[1].SetActive(coins >= MinCoinsCollect);
        CoinsText.text = coins < MaxCoins ? coins.ToString() + " Coins" : MaxCoins + " Full";
    }

    public void AddCoins(int amount)
    {
        int coins = GetCoins();
        coins += amount;
        // Clamps the total, so 90 plus 20 stores 100 rather than 110.
        coins = coins > MaxCoins ? MaxCoins : coins;
        PlayerPrefs.SetInt("pigc", coins);
        SetUI();
    }

    public int GetCoins()
    {
        return PlayerPrefs.GetInt("pigc");
    }

    public bool GetIsClaimed()
    {
        // Also counts as claimed when IAP is inactive, which makes CanShowInMap return false.
        return PlayerPrefs.GetInt("pigcl") == 1 || AnalyticsHandler.instance.IsIAPActive() == false;
    }

    public bool GetIsFull()
    {
        return GetCoins() >= MaxCoins;
    }

    public void BuyOnClick()
    {
        int coins = GetCoins();

        if (coins < MinCoinsCollect)
        {
            Audio.instance.playSound("Click", 0.05f);
            Hide();
            return;
        }

        System.Action action = () => {
            int c = PlayerPrefs.GetInt("cur");
            // Reads the count when the purchase completes and adds it to "cur".
            c += GetCoins();
            PlayerPrefs.SetInt("cur", c);
            Hide();
            AdsManager.SetNoAds();
            if (Common.instance != null)
            {
                Common.instance.RefreshCurrency(GetCoins(), false);
            }
            // Once this is set, GetIsClaimed returns true from then on, so the map button stays
            // hidden.
            PlayerPrefs.SetInt("pigcl", 1);
            if (PiggyBankMapButton.instance != null)
            {
                PiggyBankMapButton.instance.gameObject.SetActive(false);
            }
            FirebaseImp.instance.LogEvent("iap_purchase", "pb", 2.99);
        };

        IAPMobile.instance.Buy("pb", action);
    }

    public void Show()
    {
        Audio.instance.playSound("Click", 0.05f);
        gameObject.SetActive(true);
        SetUI();
    }

    public void Hide()
    {
        Audio.instance.playSound("Click", 0.05f);
        gameObject.SetActive(false);
        GameActionManager.Next();
    }
}
