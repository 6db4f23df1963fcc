/*
 * A strip at the bottom of the screen that offers the shop while another panel is up (the out of
 * moves and game over panels). Show keeps it on for as long as the given check holds, and only
 * when the shop is on; its button opens IAPPanel, which returns to the open panel when it closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BottomOfferPanel : MonoBehaviour, IManageStart
{
	public static BottomOfferPanel instance;

	private Func<bool> keepShowing;

	public int Priority()
	{
		return 0;
	}

	public void ManageStart()
	{
		instance = this;
		SetReferance();
		gameObject.SetActive(false);
	}

	bool referance;
	void SetReferance()
	{
		if (referance)
			return;
		referance = true;

		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			if (t.name.Equals("Button - Offer"))
				t.GetComponent<Button>().onClick.RemoveAllListeners();
			if (t.name.Equals("Button - Offer"))
				t.GetComponent<Button>().onClick.AddListener(() => OnClick());
		}
	}

	public void Show(Func<bool> keepShowing)
	{
		if (!IAPPanel.CanShow())
			return;

		this.keepShowing = keepShowing;
		gameObject.SetActive(true);
	}

	private void Update()
	{
		if (keepShowing == null || !keepShowing())
		{
			keepShowing = null;
			gameObject.SetActive(false);
		}
	}

	void OnClick()
	{
		Audio.instance.playSound("Click", 0.05f);

		if (MenuPanel.CurrentlyIn != null)
			IAPPanel.instance.ShowAfterClose = MenuPanel.CurrentlyIn;

		IAPPanel.instance.Show();
	}
}
