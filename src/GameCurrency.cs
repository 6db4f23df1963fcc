/*
 * Shows the currency balance saved in PlayerPrefs under "cur" and animates this panel in and out
 * by scaling it. ManageStart must run before the panel is first enabled: it finds the child text,
 * the plus image and the buy button, and sets the static instance. OnEnable subscribes to
 * IAPMobile's purchase event, so the text refreshes after each purchase. Show and Hide start
 * coroutines that share ShowCount, so a newer animation stops any older one still running.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameCurrency : MonoBehaviour, IManageStart
{

	public static GameCurrency instance;

	public Text CurrencyText;

	/// <summary>
	/// Every animation start increments this, and a coroutine keeps running only while its captured
	/// copy still matches it, so the latest Show or Hide wins.
	/// </summary>
	int ShowCount;

	bool IsIn;

	Vector3 startScale;

	private void Awake ()
	{

		startScale = transform.localScale;
	}

	private void OnEnable ()
	{
		IAPMobile.instance.OnPurchaseInvoked += UpdateAmount;

		UpdateAmount ();
	}

	private void OnDisable ()
	{
		IAPMobile.instance.OnPurchaseInvoked -= UpdateAmount;
	}

	public void Show ()
	{
		// A repeated Show while already shown does nothing, but Hide has no such guard.
		if (IsIn) {
			return;
		}


		IsIn = true;
		gameObject.SetActive (true);

		UpdateAmount ();

	

		StartCoroutine (ShowC());
	}

	public void Hide ()
	{

		IsIn = false;

		StartCoroutine (HideC());
	}

	public void UpdateAmount ()
	{
		CurrencyText.text = PlayerPrefs.GetInt ("cur").ToString ();
	}

	IEnumerator ShowC ()
	{
		float startTime = Time.time;
		float normalizeTime = 0;

		ShowCount++;

		int showCount = ShowCount;

		while (normalizeTime<1 && showCount == ShowCount) {




			normalizeTime = (Time.time - startTime) / 0.3f;

			normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

			// The panel grows from zero to 110% of startScale over 0.3 s and then settles to
			// startScale over 0.1 s. For example, 0.15 s in, the scale is 55% of startScale.
			transform.localScale = Vector3.Lerp (Vector3.zero, startScale * 1.1f, normalizeTime);

			yield return null;
		}

		startTime = Time.time;
		normalizeTime = 0;

		while (normalizeTime<1 && showCount == ShowCount) {
			normalizeTime = (Time.time - startTime) / 0.1f;

			normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

			transform.localScale = Vector3.Lerp (startScale * 1.1f, startScale, normalizeTime);

			yield return null;
		}
	}

	IEnumerator HideC ()
	{

		float startTime = Time.time;
		float normalizeTime = 0;

		ShowCount++;

		int showCount = ShowCount;

		while (normalizeTime<1 && showCount == ShowCount) {
			normalizeTime = (Time.time - startTime) / 0.1f;

			normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

			transform.localScale = Vector3.Lerp (startScale, startScale * 1.1f, normalizeTime);

			yield return null;
		}

		startTime = Time.time;
		normalizeTime = 0;

		while (normalizeTime<1 && showCount == ShowCount) {

			normalizeTime = (Time.time - startTime) / 0.3f;

			normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

			transform.localScale = Vector3.Lerp (startScale * 1.1f, Vector3.zero, normalizeTime);

			yield return null;
		}

		// The panel is deactivated only if no Show started during the shrink, so a panel that is
		// reopening is not hidden.
		if (ShowCount == showCount)
			gameObject.SetActive (false);
	}

	public void ManageStart()
	{
		SetReferance ();
		instance = this;

	}

	public int Priority ()
	{
		return 0;
	}


	/// <summary>
	/// Set on the first SetReferance call, so later ManageStart calls skip the child scan.
	/// </summary>
	bool referance = false;

	void SetReferance ()
	{
		if (referance)
			return;

		referance = true;

		Transform[] allTransforms = GetComponentsInChildren<Transform> (true);

		foreach (Transform t in allTransforms) {

			if (t.name.Equals ("Text - Currency"))
				CurrencyText = t.GetComponent<Text> ();

			if (t.name.Equals ("Image - Plus"))
				t.gameObject.SetActive (IAPPanel.CanShow ());

			// Listeners are cleared before OnClick is added, so each click runs OnClick only once.
			if (t.name.Equals ("Button-Buy"))
				t.GetComponent <Button> ().onClick.RemoveAllListeners ();


			if (t.name.Equals ("Button-Buy"))
				t.GetComponent <Button> ().onClick.AddListener (() => {
					OnClick ();
				});
		}
	}

	void OnClick ()
	{
		if (IAPPanel.CanShow ()) {
			Audio.instance.playSound ("Click", 0.05f);

		

			// The open menu is recorded so IAPPanel can return to it when the store closes.
			if (MenuPanel.CurrentlyIn != null)
				IAPPanel.instance.ShowAfterClose = MenuPanel.CurrentlyIn;

			IAPPanel.instance.Show ();
		}
			
	}
}
