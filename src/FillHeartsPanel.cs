/*
 * Refills the lives for coins. ShowWithAction links the panel to the one that opened it, as
 * LoseHeartPanel does: closing without buying goes back to that panel. Buying takes the price from
 * the coins ("cur"), fills all lives (LivesManager.AddLives) and runs the action instead; with too
 * few coins it opens IAPPanel and comes back after it closes. The coins counter is shown while the
 * panel is in.
 */
using UnityEngine;
using UnityEngine.UI;

public class FillHeartsPanel : MenuPanel, IManageStart
{
	public static FillHeartsPanel instance;

	private const int FillHeartsCost = 25;

	System.Action action;

	public Text PriceText;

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

		Transform[] o = GetComponentsInChildren<Transform>(true);
		foreach (Transform t in o)
		{
			if (t.name.Equals("Text - Price"))
			{
				PriceText = t.GetComponent<Text>();
			}
			if (t.name.Equals("Button - Exit"))
			{
				t.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if (t.name.Equals("Button - Exit"))
			{
				t.GetComponent<Button>().onClick.AddListener(delegate { OnClickClosePanel(); });
			}
			if (t.name.Equals("Button - Buy"))
			{
				t.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if (t.name.Equals("Button - Buy"))
			{
				t.GetComponent<Button>().onClick.AddListener(delegate { OnClickBuy(); });
			}
		}
	}

	int GetFillHeartsCost()
	{
		if (!AnalyticsHandler.instance.IsIAPActive())
			return 9;

		return FillHeartsCost;
	}

	public void ShowWithAction(System.Action action, MenuPanel panel)
	{
		if (panel != null)
		{
			panel.PanelShowMeAfterClose = this;
		}
		ShowAfterClose = panel;
		this.action = action;
		PriceText.text = GetFillHeartsCost().ToString();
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
		int price = GetFillHeartsCost();
		if (price > cur)
		{
			if (IAPPanel.CanShow())
			{
				// Marked as pushed aside, so the panel that opened this one stays chained for
				// when this one comes back and closes.
				if (ShowAfterClose != null)
					PanelShowMeAfterClose = IAPPanel.instance;
				IAPPanel.instance.ShowAfterClose = this;
				Hide();
				IAPPanel.instance.Show();
			}
		}
		else
		{
			cur -= price;
			PlayerPrefs.SetInt("cur", cur);
			LivesManager.AddLives();
			ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_USE, price);
			GameCurrency.instance.UpdateAmount();
			if (Common.instance != null)
				Common.instance.RefreshCurrency(0);
			GameCurrency.instance.Hide();
			ShowAfterClose = null;
			Hide();
			action();
		}
	}
}
