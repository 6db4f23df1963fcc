/*
 * The shop. It sells coin packs and, once, the special offer (the starter pack the map's special
 * offer button opens: coins and no ads, recorded under Keys.BundleBought). Each buy button asks
 * IAPMobile for the product; what the product gives is granted only when the store confirms it
 * (IAPMobile.OnItemPurchased), and the coins counter then refreshes through IAPMobile's purchase
 * event. The coins counter is shown while the panel is in. CanShow tells whether the shop is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPPanel : MenuPanel, IManageStart
{
	public static IAPPanel instance;

	/// <summary>
	/// Coin packs: product id and the coins it gives, shown on "Button - Coins1".. in this order.
	/// </summary>
	private static readonly string[] CoinPackIds = { "coins1", "coins2", "coins3" };
	private static readonly int[] CoinPackAmounts = { 100, 300, 1000 };

	private const string SpecialOfferId = "specialoffer";
	private const int SpecialOfferCoins = 200;

	public GameObject SpecialOfferParent;

	/// <summary>
	/// The map button that opened the special offer; hidden once the offer is bought.
	/// </summary>
	private GameObject specialOfferButton;

	public static bool CanShow()
	{
		return AnalyticsHandler.instance.IsIAPActive();
	}

	public override string ToString()
	{
		return gameObject.name;
	}

	public int Priority()
	{
		return 0;
	}

	public void ManageStart()
	{
		Startt();
	}

	void Startt()
	{
		instance = this;
		SetReferance();
	}

	bool referance;
	void SetReferance()
	{
		if (referance)
			return;
		referance = true;

		Transform[] children = GetComponentsInChildren<Transform>(true);
		foreach (Transform child in children)
		{
			for (int i = 0; i < CoinPackIds.Length; i++)
			{
				int pack = i;
				if (child.name.Equals("Text - Coins" + (i + 1)))
					child.GetComponent<Text>().text = CoinPackAmounts[i] + " Coins";
				if (child.name.Equals("Button - Coins" + (i + 1)))
					child.GetComponent<Button>().onClick.RemoveAllListeners();
				if (child.name.Equals("Button - Coins" + (i + 1)))
					child.GetComponent<Button>().onClick.AddListener(() => OnClickBuyCoins(pack));
			}

			if (child.name.Equals("SpecialOfferParent"))
				SpecialOfferParent = child.gameObject;
			if (child.name.Equals("Text - SpecialOffer"))
				child.GetComponent<Text>().text = SpecialOfferCoins + " Coins + No Ads";
			if (child.name.Equals("Button - SpecialOffer"))
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			if (child.name.Equals("Button - SpecialOffer"))
				child.GetComponent<Button>().onClick.AddListener(() => OnClickBuySpecialOffer());

			if (child.name.Equals("Button - Exit"))
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			if (child.name.Equals("Button - Exit"))
				child.GetComponent<Button>().onClick.AddListener(() => OnClickClosePanel());
		}
	}

	public override void Show()
	{
		base.Show();
		SpecialOfferParent.SetActive(PlayerPrefs.GetInt(Keys.BundleBought) != 1);
	}

	public void OnClickSpecialOfferShow(GameObject specialOffer)
	{
		Audio.instance.playSound("Click", 0.05f);
		specialOfferButton = specialOffer;
		Show();
	}

	public override void OnFinishEnter()
	{
		GameCurrency.instance.Show();
	}

	public override void OnClickClosePanel()
	{
		if (IsMoving)
			return;
		GameCurrency.instance.Hide();
		base.OnClickClosePanel();
	}

	void OnClickBuyCoins(int pack)
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click", 0.05f);

		int coins = CoinPackAmounts[pack];
		IAPMobile.instance.Buy(CoinPackIds[pack], () =>
		{
			AddCoins(coins);
		});
	}

	void OnClickBuySpecialOffer()
	{
		if (IsMoving)
			return;
		Audio.instance.playSound("Click", 0.05f);

		IAPMobile.instance.Buy(SpecialOfferId, () =>
		{
			PlayerPrefs.SetInt(Keys.BundleBought, 1);
			AdsManager.SetNoAds();
			AddCoins(SpecialOfferCoins);
			SpecialOfferParent.SetActive(false);
			if (specialOfferButton != null)
				specialOfferButton.SetActive(false);
		});
	}

	void AddCoins(int coins)
	{
		PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + coins);
		ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, coins);
		if (Common.instance != null)
		{
			Common.instance.RefreshCurrency(coins, false);
		}
	}
}
