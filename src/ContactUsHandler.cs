/*
 * Polls a support server for a reply to a message the player sent, exposes that reply for display
 * and applies any reward attached to it once. SendData posts the message, and only after a "1"
 * reply does it set the PlayerPrefs flag that lets GetData and ConsumeReward run. GetData's reply
 * starts with a status character, and on '1' the rest is split on '^' into the message text and a
 * reward string for ParseReward. ParseReward applies coins, level and no-ads, stores the reward's
 * first field so the same reward is not applied twice, builds a display action and confirms with
 * ConsumeReward. Update then queues that action through GameActionManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public class ContactUsHandler : MonoBehaviour {

	public static ContactUsHandler instance;

	public string msg;

	/// <summary>
	/// Raised after msg has been replaced by a reply from GetData; ContactUsMapButton subscribes to
	/// refresh its badge.
	/// </summary>
	public event Action OnMessageArrived;
	public Sprite coinSprite;
	public Sprite noAdsSprite;
	public Sprite levelSprite;
	/// <summary>
	/// Set by ParseReward; Update hands it to GameActionManager and clears it, and the action also
	/// clears it after it runs.
	/// </summary>
	public Action rewardShowAction;

	void Awake() {
		
		instance = this;
	}
	
	void Start() {
		
		GetData();
	}
	
	/// <summary>
	/// Fetching is allowed only after SendData has received a "1" reply, which stores 1 under
	/// "contussnd".
	/// </summary>
	private bool CanDoFetch() {
		return PlayerPrefs.GetInt("contussnd") == 1;
	}
	
	private void OnSend() {
		
		PlayerPrefs.SetInt("contussnd", 1);
	}

	public void GetData() {
		
		if (!CanDoFetch())
			return;

		var pid = ProjectSelector.BundleId();
		var vid = ProjectSelector.instance.VersionCode.ToString();
		
		// Schedules GetData again by name after 30 seconds, so polling goes on while the server
		// answers '0' or the call fails.
		Action onError = () => {

			Invoke("GetData", 30f);
		};

		Action<string> succes = (data) => {

			// Reply format: "0" means no answer yet and triggers a retry; "1" plus "text^reward"
			// sets the message, for example "1Thanks^d1*c50" gives msg "Thanks" and reward
			// "d1*c50". Any other reply stops polling without a retry.
			if (data.Length > 0 && data[0] == '0') {

				onError();
			}
			else if (data.Length > 1 && data[0] == '1') {

                var parts = data.Remove(0, 1).Split('^');
				msg = parts[0];
				if (OnMessageArrived != null)
					OnMessageArrived();

				var rew = parts[1];
				ParseReward(rew);
			}
		};

		var api = "contactus_get.php";
		var url = "https://support.example/bbls/"+api;
        WWWForm form = new WWWForm();
        form.AddField("PID", pid);
        form.AddField("VID", vid);
        form.AddField("AID", AnalyticsHandler.instance.GetAndroidId());

        AnalyticsHandler.instance.StartCoroutine(AnalyticsHandler.instance.ServerCallNew(url, form, succes, onError));
	}

	public void SendData(string message, Action<bool> succssesOrFailureNotifyAction) {

		var bundleId = ProjectSelector.BundleId();
		var vid = ProjectSelector.instance.VersionCode.ToString();
		
		Action onError = () => {

			succssesOrFailureNotifyAction(false);
		};

		Action<string> succes = (data) => {

			// Only the exact reply "1" counts as delivered; any other reply or a failed call
			// reports false.
			if (data.Equals("1")) {

				OnSend();

				succssesOrFailureNotifyAction(true);
			}
			else {

				succssesOrFailureNotifyAction(false);
			}
		};
		
		var api = "contactus_send.php";
		var url = "https://support.example/bbls/"+api;
        WWWForm form = new WWWForm();
        form.AddField("PID", bundleId);
        form.AddField("VID", vid);
        form.AddField("AID", AnalyticsHandler.instance.GetAndroidId());
		form.AddField("MSG", message);
		
		AnalyticsHandler.instance.StartCoroutine(AnalyticsHandler.instance.ServerCallNew(url, form, succes, onError));
	}

	public void ConsumeReward() {

		if (!CanDoFetch())
			return;

		var pid = ProjectSelector.BundleId();
		var vid = ProjectSelector.instance.VersionCode.ToString();
		
		Action onError = () => {

			// A failed confirmation reschedules GetData rather than this method, and GetData
			// reaches ConsumeReward again through ParseReward.
			Invoke("GetData", 30f);
		};

		Action<string> succes = (data) => {

		};

		var api = "contactus_con.php";
		var url = "https://support.example/bbls/"+api;
        WWWForm form = new WWWForm();
        form.AddField("PID", pid);
        form.AddField("VID", vid);
        form.AddField("AID", AnalyticsHandler.instance.GetAndroidId());
		
		AnalyticsHandler.instance.StartCoroutine(AnalyticsHandler.instance.ServerCallNew(url, form, succes, onError));
	}

	public bool CanShowIndication() {
		// True when msg is non-empty and differs from the text that ResponseSeen last stored.
		return !PlayerPrefs.GetString("contusmsg").Equals(msg) && msg != string.Empty;
	}

	public void ResponseSeen() {
		PlayerPrefs.SetString("contusmsg", msg);
	}

	/// <summary>
	/// Reward format: the first '*' field identifies the reward, and each later field is a
	/// one-letter key followed by its value, e.g. "x*c100*l12*n1" gives 100 coins, level 12 and no
	/// ads.
	/// </summary>
	private void ParseReward(string reward) {
		if (reward.Length <= 1 || !reward.Contains("*")) {
			return;
		}

		var data = reward.Split('*');
		var date = data[0];

		// An identifier that is already stored means this reward was applied before, so only the
		// server confirmation is repeated.
		if (PlayerPrefs.GetString("ctusrwd").Equals(date)) {
			ConsumeReward();
			return;
		}

		var coins = 0;
		var level = 0;
		var noads = false;

		for (int i = 1; i < data.Length; i++) {
			if (data[i].Length <= 1)
				continue;

			var key = data[i][0].ToString();
			var arg = data[i].Remove(0, 1);

			if (key == "c") {
				int reward_coins = 0;
				int.TryParse(arg, out reward_coins);
				// Coins are added to "cur". A level only raises "mlc" when it is higher, so level
				// stays 0 for display if the player is already past it.
				PlayerPrefs.SetInt("cur", PlayerPrefs.GetInt("cur") + reward_coins);
				coins = reward_coins;
			}
			else if (key == "l") {
				int reward_level = 0;
				int.TryParse(arg, out reward_level);
				if (PlayerPrefs.GetInt("mlc") < reward_level) {
					PlayerPrefs.SetInt("mlc", reward_level);
					level = reward_level;
				}
			}
			else if (key == "n") {
				if (arg.Equals("1")) {
					AdsManager.SetNoAds();
					noads = true;
				}
			}
		}

		if (coins > 0 || noads || level > 0) {
			rewardShowAction = () => {

				var panel = PrizePanel.instance;
				if (panel == null) {
					return;
				}

				var texts = new List<string>();
				var sprites = new List<Sprite>();

				if (coins > 0) {
					texts.Add(coins + " Coins");
					sprites.Add(coinSprite);
				}

				if (level > 0) {
					texts.Add(level + " Unlocked");
					sprites.Add(levelSprite);
				}

				if (noads) {
					texts.Add("No Ads");
					sprites.Add(noAdsSprite);
				}

				panel.SetPrizeData(texts.ToArray(), sprites.ToArray(), null, "Costumer support reward:");
				rewardShowAction = null;
			};
		}

		
		// The identifier is stored after the grants, so a later fetch of the same reward only
		// confirms it.
		PlayerPrefs.SetString("ctusrwd", date);

		ConsumeReward();
	}
	
	void Update () {

		if (rewardShowAction != null) {
			// The action is copied and cleared before it is queued, so each reward is queued once;
			// the queued function returns true after showing it.
			Action show = rewardShowAction;
			rewardShowAction = null;
			GameActionManager.Add(() => {

				show();
				return true;
			});
		}
	}
}
