/*
 * Fills a popup from a CountEventPanelData and then shows it. The data sets the progress bar,
 * title, description, icon slots and the collect button. ManageStart registers the shared
 * instance, with Priority returning 1 through IManageStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountEventPanel : MenuPanel, IManageStart {

	public static CountEventPanel instance;

	[SerializeField]
	private Text title;
	[SerializeField]
	private Text description;
	[SerializeField]
	private Button collectPrizeButton;
	[SerializeField]
	private GameObject finger;

	[SerializeField]
	private Image[] icons;
	[SerializeField]
	private Text[] iconsTexts;
	[SerializeField]
	private Image barFront;
	[SerializeField]
	private GameObject darkChest;
	[SerializeField]
	private GameObject animChest;
	[SerializeField]
	private GameObject backBig;
	[SerializeField]
	private GameObject backSmall;

	public void ManageStart() {
		instance = this;
	}

	public int Priority() {
		return 1;
	}

	public void SetUp(CountEventPanelData data) {

		barFront.fillAmount = data.barFillPrecent;
		finger.SetActive(data.canCollect);
		collectPrizeButton.interactable = data.canCollect;
		// Old listeners are removed so that repeated SetUp calls do not stack. The button runs
		// OnCollect first and then closes the panel.
		collectPrizeButton.onClick.RemoveAllListeners();
		collectPrizeButton.onClick.AddListener(() => {
			if (data.OnCollect != null)
				data.OnCollect();
		});
		collectPrizeButton.onClick.AddListener(() => {
			OnClickClosePanel();
		});

		title.text = data.title;
		description.text = data.description;

		// A null OnCollect selects the small background with no chest. Otherwise the dark chest
		// shows while collecting is not possible and the animated chest shows when it is.
		darkChest.SetActive(!data.canCollect && data.OnCollect != null);
		animChest.SetActive(data.canCollect && data.OnCollect != null);
		backSmall.SetActive(data.OnCollect == null);
		backBig.SetActive(data.OnCollect != null);

		// The loops run over the panel's own arrays, so data.icons and data.iconsTexts must be at
		// least as long. A null or empty entry hides its slot.
		for (int i = 0; i < icons.Length; i++) {
			if (data.icons[i] == null) {
				icons[i].gameObject.SetActive(false);
				continue;
			}

			icons[i].gameObject.SetActive(true);
			icons[i].sprite = data.icons[i];
		}

		for (int i = 0; i < iconsTexts.Length; i++) {
			if (string.IsNullOrEmpty(data.iconsTexts[i])) {
				iconsTexts[i].gameObject.SetActive(false);
				continue;
			}

			iconsTexts[i].gameObject.SetActive(true);
			iconsTexts[i].text = data.iconsTexts[i];
		}

		Show();
	}
}

/// <summary>
/// Plain data for SetUp; barFillPrecent goes straight to Image.fillAmount, which works in the 0 to
/// 1 range.
/// </summary>
public class CountEventPanelData {
	public string title;
	public string description;
	public Sprite[] icons;
	public string[] iconsTexts;
	public float barFillPrecent;
	public bool canCollect;
	public System.Action OnCollect;
}
