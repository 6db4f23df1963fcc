/*
 * Opens a prize chest from the map (the level chest event). SetPrizeData shows the panel and drops
 * the chest into its "ChestParent"; tapping the chest ("Button - Open") opens it, gives each prize
 * once and shows them on PrizePanel. Closing PrizePanel sends the chest back to its map button,
 * whose OnFinish records the collection, and hides this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestCollectPanel : MonoBehaviour, IManageStart
{
	public static ChestCollectPanel instance;

	public Transform ChestParent;

	private List<SinglePrize> prizes;

	private IChectCollectPanel chest;

	private bool canOpen;

	public int Priority()
	{
		return 1;
	}

	public void ManageStart()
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

		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (t.name.Equals("ChestParent"))
				ChestParent = t;
			if (t.name.Equals("Button - Open"))
				t.GetComponent<Button>().onClick.RemoveAllListeners();
			if (t.name.Equals("Button - Open"))
				t.GetComponent<Button>().onClick.AddListener(() => OnClickOpen());
		}
	}

	public void SetPrizeData(List<SinglePrize> prizes, IChectCollectPanel chest)
	{
		this.prizes = prizes;
		this.chest = chest;
		gameObject.SetActive(true);
		chest.BeforeStart();
		chest.PlayDropAnim(ChestParent, Vector3.zero);
		canOpen = true;
	}

	void OnClickOpen()
	{
		if (!canOpen)
			return;
		canOpen = false;

		Audio.instance.playSound("Click", 0.05f);
		chest.PlayClickAnim();
		StartCoroutine(GivePrizesC());
	}

	IEnumerator GivePrizesC()
	{
		yield return new WaitForSeconds(1f);

		string[] names = new string[prizes.Count];
		Sprite[] sprites = new Sprite[prizes.Count];
		for (int i = 0; i < prizes.Count; i++)
		{
			prizes[i].giveOneAction(1);
			names[i] = prizes[i].Name;
			sprites[i] = prizes[i].BoostSprite;
		}
		PrizePanel.instance.SetPrizeData(names, sprites, OnClosePrizes);
	}

	void OnClosePrizes()
	{
		chest.OnClose();
		gameObject.SetActive(false);
	}
}
