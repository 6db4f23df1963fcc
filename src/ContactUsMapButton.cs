/*
 * Shows a badge on the map's contact button while an unseen support reply exists, checking when
 * the handler raises its message event and every 2 seconds, and opens the contact panel on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContactUsMapButton : MonoBehaviour {

	public GameObject Indication;

	/// <summary>
	/// Starts at -3 so the first Update check passes at once, because Time.time minus -3 is at
	/// least 2.
	/// </summary>
	private float checkTime = -3f;

	private void OnEnable() {
		
		// The button hides itself when IsIAPActive is false and then does not subscribe.
		if (!AnalyticsHandler.instance.IsIAPActive()) {

			gameObject.SetActive(false);
			return;
		}

		if (ContactUsHandler.instance != null) {
			ContactUsHandler.instance.OnMessageArrived += OnMessageArrived;
		}
	}

	private void OnDisable() {

		if (ContactUsHandler.instance != null) {
			ContactUsHandler.instance.OnMessageArrived -= OnMessageArrived;
		}
	}

	private void OnMessageArrived() {

		Indication.SetActive(ContactUsHandler.instance.CanShowIndication());
	}

	private void Update() {

		if (Time.time - checkTime < 2f)
			return;

		checkTime = Time.time;
		Indication.SetActive(ContactUsHandler.instance.CanShowIndication());
	}

	public void OnClick() {
		Audio.instance.playSound("Click", 0.05f);
		ContactUsPanel.instance.Show();
		Indication.SetActive(false);
	}
}
