/*
 * Lives for the whole run (DontDestroyOnLoad) and hosts the coroutines of the meta layer's web
 * calls, so a scene change does not cut them off. Gives the clock values the meta layer counts with
 * (unix seconds, day number), whether the shop is on, and a stable id for this install. At its
 * start it fetches the app's data from the server, the cross-promotion list (a JSON array of CPdata),
 * and tells CrossPromotion through OnDataStart/OnDataFinish. The analytics reports themselves are
 * only written to the log.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

public class AnalyticsHandler : MonoBehaviour
{
	public static AnalyticsHandler instance;

	public event Action OnDataStart;
	public event Action OnDataFinish;

	private const string AndroidIdKey = "andid";

	void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
		instance = this;
	}

	void Start()
	{
		WWWForm form = new WWWForm();
		form.AddField("PID", ProjectSelector.BundleId());
		StartCoroutine(ServerCallNew("https://appdata.example/data/get_data.php", form, OnDataReceived, null));
	}

	void OnDataReceived(string text)
	{
		if (OnDataStart != null) OnDataStart();
		JSONArray list = JSON.Parse(text) as JSONArray;
		for (int i = 0; list != null && i < list.Count; i++)
			CrossPromotion.instance.CPdatas.Add(new CPdata { package = list[i]["package"], installpriority = int.Parse(list[i]["installpriority"]), cppriority = int.Parse(list[i]["cppriority"]) });
		if (OnDataFinish != null) OnDataFinish();
	}

	public static int GetTimeStamp()
	{
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	public static int GetDayNumber()
	{
		return GetTimeStamp() / 86400;
	}

	public static bool GetIs8RewardMoves()
	{
		return false;
	}

	public bool IsIAPActive()
	{
		return true;
	}

	public bool CanShowSpecialOffer()
	{
		return IsIAPActive();
	}

	public string GetAndroidId()
	{
		string id = PlayerPrefs.GetString(AndroidIdKey);
		if (string.IsNullOrEmpty(id))
		{
			id = UnityEngine.Random.Range(0, int.MaxValue).ToString("x8") + UnityEngine.Random.Range(0, int.MaxValue).ToString("x8");
			PlayerPrefs.SetString(AndroidIdKey, id);
		}
		return id;
	}

	public IEnumerator ServerCallNew(string url, WWWForm form, Action<string> callBack, Action callBackError)
	{
		using (UnityWebRequest www = UnityWebRequest.Post(url, form))
		{
			www.chunkedTransfer = false;
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError)
			{
				if (callBackError != null) callBackError.Invoke();
			}
			else
			{
				if (callBack != null) callBack.Invoke(www.downloadHandler.text);
			}
		}
	}

	public void OnLevelStarted(int level)
	{
		Debug.Log("analytics: level started " + level);
	}

	public void SendLevelOver(int level, bool win, int score, int moves, bool restart, GameOverData gameOverData, int trys)
	{
		Debug.Log("analytics: level over " + level + " win " + win + " score " + score + " moves " + moves + " restart " + restart + " trys " + trys);
	}

	public void TrySendDay1Level10Event()
	{
		Debug.Log("analytics: day 1 level 10");
	}

	public void ClickedCP(string package)
	{
		Debug.Log("analytics: cross promotion clicked " + package);
	}
}
