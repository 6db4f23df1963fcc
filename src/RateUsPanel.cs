/*
 * Asks the player to rate the game. ShowFinger (after the daily reward and contact us panels close)
 * slides the panel in, with its finger pointing at the rate button, once the player has reached the
 * rate level and has not rated yet. RateUsOnClick (this panel's button and the exit panel's) marks
 * the game as rated (Keys.UserRated) and opens the game's store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsPanel : MenuPanel, IManageStart
{
	public static RateUsPanel instance;

	private const int RateUsLevel = 10;

	public GameObject Finger;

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
			if (child.name.Equals("Finger"))
				Finger = child.gameObject;

			if (child.name.Equals("Button - Exit"))
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			if (child.name.Equals("Button - Exit"))
				child.GetComponent<Button>().onClick.AddListener(() => OnClickClosePanel());

			if (child.name.Equals("Button - Rate"))
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			if (child.name.Equals("Button - Rate"))
				child.GetComponent<Button>().onClick.AddListener(() => RateUsOnClick());
		}
	}

	public static bool RateUsLevelReached()
	{
		return PlayerPrefs.GetInt("mlc") >= RateUsLevel;
	}

	public void ShowFinger()
	{
		if (!RateUsLevelReached() || PlayerPrefs.GetInt(Keys.UserRated) == 1)
			return;

		Finger.SetActive(true);
		Show();
	}

	public void RateUsOnClick()
	{
		Audio.instance.playSound("Click", 0.05f);
		PlayerPrefs.SetInt(Keys.UserRated, 1);
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + ProjectSelector.instance.PackageIdAndroid);
		if (IsIn)
			Hide();
	}
}
