/*
 * Drives the popup shown before a level: it finds its child widgets by name, shows the chosen
 * level's number, saved top score and earned stars, and starts the level on Play. SetAsLevel or
 * SetAsEventLevel stores which level to play and calls Show, which refreshes the boost slots; once
 * the enter animation finishes, the earned stars scale in. Play checks lives when hearts are on,
 * then PlayLevel picks the level text, adds event-granted and slot-selected boosts into a
 * StartGameBoostData and loads the game scene. ManageStart must run before any Set call, because
 * it wires the references and sets the static instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartGamePanel : MenuPanel, IManageStart
{
	/// <summary>
	/// Set in OnCreate; PlayLevel reads it for the boost slots and skips them while it is null.
	/// </summary>
	public static StartGamePanel instance;

	/// <summary>
	/// Set only in normal game mode, to the level passed to PlayLevel.
	/// </summary>
	public static int LastLevelPlayed;

	public Transform[] Stars;

	public Text LevelText;

	public Text TopScoreText;

	public GameObject BoostsParent;

	public GameObject NoBoostsParent;

	public StartGameBoostParent[] StartGameBoostParents;

	private int currentLevel;

	/// <summary>
	/// Number shown to the player; equals currentLevel for map levels, while for event levels
	/// currentLevel holds the file id instead.
	/// </summary>
	private int fakeDisplayLevel;

	private int starsCount;

	/// <summary>
	/// Supplies the level JSON for event levels; null for map levels, so PlayLevel reads the level
	/// file.
	/// </summary>
	private System.Func<string> GetLevelJson;

	/// <summary>
	/// When true, closing the panel also loads the map scene.
	/// </summary>
	private bool closeGoToMap;

	bool referance;
	GameObject HardParent;
        GameObject ExtremeHardParent;

	/// <summary>
	/// Runs its body once, guarded by the flag, so repeated calls neither add a second
	/// StartGameBoostParent to a slot nor rebuild the arrays.
	/// </summary>
	private void SetReferance()
	{
		if (referance)
		{
			return;
		}
		referance = true;
		Stars = new Transform[3];
		StartGameBoostParents = new StartGameBoostParent[3];
		// Passing true includes inactive children, which are needed because the panel and some
		// widgets are disabled.
		Transform[] componentsInChildren = GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			if (transform.name.Equals("Star1"))
			{
				Stars[0] = transform;
			}
			if (transform.name.Equals("Star2"))
			{
				Stars[1] = transform;
			}
			if (transform.name.Equals("Star3"))
			{
				Stars[2] = transform;
			}
			if (transform.name.Equals("BoostParentA"))
			{
				StartGameBoostParents[0] = transform.gameObject.AddComponent<StartGameBoostParent>();
			}
			if (transform.name.Equals("BoostParentB"))
			{
				StartGameBoostParents[1] = transform.gameObject.AddComponent<StartGameBoostParent>();
			}
			if (transform.name.Equals("BoostParentC"))
			{
				StartGameBoostParents[2] = transform.gameObject.AddComponent<StartGameBoostParent>();
			}
			if (transform.name.Equals("Text - Level"))
			{
				LevelText = transform.GetComponent<Text>();
			}
			if (transform.name.Equals("Text - Best"))
			{
				TopScoreText = transform.GetComponent<Text>();
			}
			if (transform.name.Equals("BoostPanel"))
			{
				BoostsParent = transform.gameObject;
			}
			if (transform.name.Equals("NoBoostPanel"))
			{
				NoBoostsParent = transform.gameObject;
			}
			if (transform.name.Equals("Button - Exit"))
			{
				// Clearing first leaves this panel's handler as the only one on the button.
				transform.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if (transform.name.Equals("Button - Exit"))
			{
				transform.GetComponent<Button>().onClick.AddListener(delegate
				{
					OnClickClosePanel();
				});
			}
			if (transform.name.Equals("Button - Play"))
			{
				transform.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if (transform.name.Equals("Button - Play"))
			{
				transform.GetComponent<Button>().onClick.AddListener(delegate
				{
					PlayOnClick();
				});
			}

			// Both difficulty markers are found and start hidden.
			if (transform.name.Equals("hard1"))
			{
				HardParent = transform.gameObject;
				HardParent.SetActive(false);
			}

			if (transform.name.Equals("hard2"))
			{
				ExtremeHardParent = transform.gameObject;
				ExtremeHardParent.SetActive(false);
			}
		}
	}

	override public string ToString()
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

	private void Startt()
	{
		// References must exist before OnCreate runs; the panel then stays hidden until Show.
		SetReferance();
		OnCreate();
		gameObject.SetActive(false);
	}

	public override void OnCreate()
	{
		instance = this;
		base.OnCreate();
	}

	public override void OnClickClosePanel()
	{
		if (IsMoving)
		{
			return;
		}
		bool num = closeGoToMap;
		base.OnClickClosePanel();
		// BeforeSceneChange runs before the map scene is loaded.
		if (num)
		{
			LevelsMapData.BeforeSceneChange();
			SceneManager.LoadScene(OverRideEvents.instance.GetMapSceneName());
		}
	}

	public void SetAsLevel(int level, bool closeGoToMap)
	{
		this.closeGoToMap = closeGoToMap;
		// Clears any event JSON left from an earlier event level, so PlayLevel reads from file.
		GetLevelJson = null;
		currentLevel = level;
		fakeDisplayLevel = currentLevel;
		int hardLevelIndex = OverRideEvents.instance.GetHardLevelIndex(level);
		LevelText.text = "Level " + currentLevel;
		// Key is "lsco" + mode prefix + level, e.g. level 12 with prefix P gives "lscoP12"; a
		// missing key reads as 0.
		TopScoreText.text = "Top Score : " + PlayerPrefs.GetInt("lsco" + Common.GetCurrentGameModePrefix() +  currentLevel);
		starsCount = PlayerPrefs.GetInt("lsta" + currentLevel);
		// Stars are shrunk to zero and only earned ones enabled; with starsCount 2, Star1 and
		// Star2 are on and Star3 is off.
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i].localScale = Vector3.zero;
			Stars[i].gameObject.SetActive(i < starsCount);
		}
		Show();
	}

	public void SetAsEventLevel(EventLevelButton level)
	{
		// Event levels load one id from file but display another.
		GetLevelJson = level.GetLevelJson;
		currentLevel = level.FileLevelId;
		fakeDisplayLevel = level.LevelId;
		LevelText.text = "Level " + level.LevelId;
		TopScoreText.text = "Top Score : " + PlayerPrefs.GetInt("lsco" + Common.GetCurrentGameModePrefix() +  level.LevelId);
		starsCount = level.StarsCount;
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i].localScale = Vector3.zero;
			Stars[i].gameObject.SetActive(i < starsCount);
		}
		Show();
	}

	public override void Show()
	{
		base.Show();
		RefreshBoosts();
	}

	private void RefreshBoosts()
	{
		if (OverRideEvents.instance.PBoostsActive())
		{
			for (int i = 0; i < StartGameBoostParents.Length; i++)
			{
				// Slots get 1-based indices 1 to 3, matching the index checks in PlayLevel.
				StartGameBoostParents[i].SetUp(i + 1);
			}
			BoostsParent.SetActive(true);
			NoBoostsParent.SetActive(false);
		}
		else
		{
			BoostsParent.SetActive(false);
			NoBoostsParent.SetActive(true);
		}
	}

	public override void OnFinishEnter()
	{
		StartCoroutine(AnimateStars(starsCount));
	}

	public void PlayOnClick()
	{
		if (IsMoving)
		{
			return;
		}
		Audio.instance.playSound("Click", 0.05f);
		System.Action action = delegate
		{
			Hide();
			// An empty string tells PlayLevel to read the level file.
			PlayLevel(currentLevel, fakeDisplayLevel, (GetLevelJson == null) ? string.Empty : GetLevelJson());
		};
		if (Common.IsHeartsActive())
		{
			if (LivesManager.GetLivesLeft() > 0)
			{
				action.Invoke();
			}
			else
			{
				// Out of lives, the hearts panel opens with Show as its action, and the level is
				// not started here.
				FillHeartsPanel.instance.ShowWithAction(Show, this);
			}
		}
		else
		{
			action.Invoke();
		}
	}

	public static void PlayLevel(int level, int fakeDisplayLevel, string json = "")
	{
		if (Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
		{
			LastLevelPlayed = level;
		}
		// Element 0 selects the file to read; element 1 is passed on to OnPressedPlayLevelButton.
		int num = OverRideEvents.instance.GetFileLevel(level)[0];
		int num2 = OverRideEvents.instance.GetFileLevel(level)[1];
		// Non-empty JSON wins; otherwise the file is read from Resources/Json under the data path.
		string text = (!json.Equals(string.Empty)) ? json : SaveAndReadFromFile.ReadFile(num, Application.dataPath + "/Resources/Json/", string.Empty);
		StartGameBoostData startGameBoostData = new StartGameBoostData();
		if (Common.GAME_MODE == Common.EGAME_MODE.NORMAL && EventStartLevelWithBoost.IsOpen())
		{
			int progress = EventStartLevelWithBoost.GetProgress();
			// Thresholds are cumulative: progress 2 gives A=1, B=1, C=0.
			if (progress >= 1)
			{
				startGameBoostData.A = 1;
			}
			if (progress >= 2)
			{
				startGameBoostData.B = 1;
			}
			if (progress >= 3)
			{
				startGameBoostData.C = 1;
			}
		}
		if (instance != null)
		{
			for (int i = 0; i < instance.StartGameBoostParents.Length; i++)
			{
				StartGameBoostParent startGameBoostParent = instance.StartGameBoostParents[i];
				// Each active slot adds one more on top of the event boosts, e.g. progress 1 plus
				// slot 1 gives A=2, sends one analytics event and calls OnUse.
				if (startGameBoostParent.IsActive())
				{
					if (startGameBoostParent.index == 1)
					{
						startGameBoostData.A++;
						ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_USE, 1);
					}
					if (startGameBoostParent.index == 2)
					{
						startGameBoostData.B++;
						ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_USE, 1);
					}
					if (startGameBoostParent.index == 3)
					{
						startGameBoostData.C++;
						ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_USE, 1);
					}
					startGameBoostParent.OnUse();
				}
			}
		}
		LevelsMapData.BeforeSceneChange();
		OverRideEvents.instance.OnPressedPlayLevelButton(level, num2, text, startGameBoostData, fakeDisplayLevel);
		SceneManager.LoadScene(OverRideEvents.instance.GetGameSceneName());
	}

	/// <summary>
	/// Grows each earned star in turn from 0.2 to 1.1 over 0.15 s, then settles it to 1 over
	/// another 0.15 s, so three stars take about 0.9 s.
	/// </summary>
	private IEnumerator AnimateStars(int stars)
	{
		float speedSlow = 0.15f;
		Vector3 startScale = Vector3.one * 0.2f;
		Vector3 midScale = Vector3.one * 1.1f;
		Vector3 endScale = Vector3.one;
		float speedA = speedSlow;
		for (int i = 0; i < Stars.Length; i++)
		{
			// Same as i < stars, so unearned stars are skipped.
			if (i <= stars - 1)
			{
				float startTime = Time.time;
				float normalize = 0f;
				while (normalize < 1f)
				{
					normalize = (Time.time - startTime) / speedA;
					// Clamping lets the last frame land exactly on the target scale and ends the
					// loop.
					normalize = ((normalize > 1f) ? 1f : normalize);
					Stars[i].localScale = Vector3.Lerp(startScale, midScale, normalize);
					yield return null;
				}
				startTime = Time.time;
				normalize = 0f;
				while (normalize < 1f)
				{
					normalize = (Time.time - startTime) / speedA;
					normalize = ((normalize > 1f) ? 1f : normalize);
					Stars[i].localScale = Vector3.Lerp(midScale, endScale, normalize);
					yield return null;
				}
			}
		}
	}
}
