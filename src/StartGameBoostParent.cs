/*
 * One pre-game boost slot of StartGamePanel ("BoostParentA/B/C", index 1..3 = boost A/B/C, the
 * play-object boosts of OverRideEvents.GetBoostPKey). It shows the boost's picture and how many the
 * player owns; clicking it switches the boost on or off for the next level. The choice is kept in
 * PlayerPrefs under "sgboost" + index and stays on from level to level; a switched-on boost counts
 * as active only while one is owned, and OnUse spends one when the level starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGameBoostParent : MonoBehaviour
{
	public int index;

	public Image BoostImage;

	public Text CountText;

	public GameObject SelectedMark;

	bool referance;

	void SetReferance()
	{
		if (referance)
			return;
		referance = true;

		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (t.name.Equals("Image - Boost"))
				BoostImage = t.GetComponent<Image>();
			if (t.name.Equals("Text - Count"))
				CountText = t.GetComponent<Text>();
			if (t.name.Equals("Image - V"))
				SelectedMark = t.gameObject;
			if (t.name.Equals("Button - Boost"))
				t.GetComponent<Button>().onClick.RemoveAllListeners();
			if (t.name.Equals("Button - Boost"))
				t.GetComponent<Button>().onClick.AddListener(() => OnClick());
		}
	}

	public void SetUp(int index)
	{
		SetReferance();
		this.index = index;
		BoostImage.sprite = OverRideEvents.instance.GetBoostPSprite(index, BoostImage.sprite);
		Refresh();
	}

	int GetCount()
	{
		return PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostPKey(index));
	}

	bool GetIsSelected()
	{
		return PlayerPrefs.GetInt(Keys.StartGameBoost + index) == 1;
	}

	public bool IsActive()
	{
		return index > 0 && GetIsSelected() && GetCount() > 0;
	}

	public void OnUse()
	{
		PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostPKey(index), GetCount() - 1);
	}

	void OnClick()
	{
		Audio.instance.playSound("Click", 0.05f);
		if (GetCount() <= 0)
			return;
		PlayerPrefs.SetInt(Keys.StartGameBoost + index, GetIsSelected() ? 0 : 1);
		Refresh();
	}

	void Refresh()
	{
		CountText.text = GetCount().ToString();
		SelectedMark.SetActive(IsActive());
	}
}
