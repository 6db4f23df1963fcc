/*
 * Offers a boost for coins during a level. SetUp shows the boost's picture, name and price and
 * keeps the action that grants it; Buy takes the price from the coins ("cur") and runs that action,
 * or, when the coins are short, opens IAPPanel and comes back after it closes, as NoMovesPanel does.
 * The coins counter is shown while the panel is in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyBoostPanel : MenuPanel, IManageStart
{
	public static BuyBoostPanel instance;

	public Image BoostImage;

	public Text NameText;

	public Text PriceText;

	private int price;

	private Action onBought;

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
			if (child.name.Equals("Image - Boost"))
				BoostImage = child.GetComponent<Image>();
			if (child.name.Equals("Text - Name"))
				NameText = child.GetComponent<Text>();
			if (child.name.Equals("Text - Price"))
				PriceText = child.GetComponent<Text>();

			if (child.name.Equals("Button - Exit"))
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			if (child.name.Equals("Button - Exit"))
				child.GetComponent<Button>().onClick.AddListener(() => OnClickClosePanel());

			if (child.name.Equals("Button - Buy"))
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			if (child.name.Equals("Button - Buy"))
				child.GetComponent<Button>().onClick.AddListener(() => OnClickBuy());
		}
	}

	public void SetUp(Sprite sprite, string name, int price, Action onBought)
	{
		this.price = price;
		this.onBought = onBought;
		BoostImage.sprite = sprite;
		NameText.text = name;
		PriceText.text = price.ToString();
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

	public void OnClickBuy()
	{
		if (IsMoving)
			return;

		Audio.instance.playSound("Click", 0.05f);

		int cur = PlayerPrefs.GetInt("cur");
		if (price > cur)
		{
			if (IAPPanel.CanShow())
			{
				IAPPanel.instance.ShowAfterClose = this;
				Hide();
				IAPPanel.instance.Show();
			}
		}
		else
		{
			cur -= price;
			PlayerPrefs.SetInt("cur", cur);
			GameCurrency.instance.UpdateAmount();
			GameCurrency.instance.Hide();
			ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_USE, price);
			Hide();
			onBought();
		}
	}
}
