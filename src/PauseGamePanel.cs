/*
 * Runs the in-game pause menu, with restart, return to map, hint toggle, music and sound mutes,
 * and close. ManageStart sets instance and runs a one-time child-name scan that wires each button.
 * Restart and exit both reset the progress of five timed events. When hearts are active they first
 * go through a LoseHeartPanel confirmation; otherwise they act at once. OnEnable refreshes the
 * hint label, hides Restart in TREE_EVENT mode and checks each open event for progress.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseGamePanel : MenuPanel, IManageStart {
	
	public static PauseGamePanel instance;

	public GameObject EventsLoseProgresWarning;
	
	/// <summary>
	/// Adding one and taking the result modulo 2 flips "hntdis" between 0 and 1. A value of 1 means
	/// hints are disabled, so the label then offers to enable them.
	/// </summary>
	public void OnClickDisableHint(){
		Audio.instance.playSound("Click", 0.05f);
		int i = PlayerPrefs.GetInt("hntdis");
		i++;
		PlayerPrefs.SetInt("hntdis", i%2);
		DisableHintButtonText.text = PlayerPrefs.GetInt("hntdis") == 1 ? "enable hint" : "disable hint";
	}
	
	public GameObject RestartButton;
	public Text DisableHintButtonText;

	void OnEnable(){
		DisableHintButtonText.text = PlayerPrefs.GetInt("hntdis") == 1 ? "enable hint" : "disable hint";
		RestartButton.SetActive(Common.GAME_MODE != Common.EGAME_MODE.TREE_EVENT);

		EventsLoseProgresWarning.SetActive(false);

		// While "mlc" is below 2 the event checks are skipped and the warning stays hidden.
		if (PlayerPrefs.GetInt("mlc") < 2)
			return;
		
		// Each block ORs into activeSelf, so once one event turns the warning on, later events
		// cannot turn it off. START_WITH_BOOSTER is the only one that does not also check for a
		// collected win.
		bool isActive = false;
		int progress = 0;
		Common.EGAME_MODE eVENT_ID;
		eVENT_ID = Common.EGAME_MODE.COMPLETE_LEVELS_EVENT;
		isActive = EventsManager.GetEventsTimes()[eVENT_ID].GetIsEventOpen() && !EventCompleteLevels.GetDidWinAndCollectReward();
		progress = EventCompleteLevels.GetProgress();
		EventsLoseProgresWarning.SetActive(EventsLoseProgresWarning.activeSelf || (isActive && progress > 0));
		
		eVENT_ID = Common.EGAME_MODE.COLLECT_STARS_EVENT;
		isActive = EventsManager.GetEventsTimes()[eVENT_ID].GetIsEventOpen() && !EventCollectStars.GetDidWinAndCollectReward();
		progress = EventCollectStars.GetProgress();
		EventsLoseProgresWarning.SetActive(EventsLoseProgresWarning.activeSelf || (isActive && progress > 0));
		
		eVENT_ID = Common.EGAME_MODE.TREE_EVENT;
		isActive = EventsManager.GetEventsTimes()[eVENT_ID].GetIsEventOpen() && !TreeEventManager.GetDidWinAndCollectReward();
		progress = TreeEventManager.GetMaxLevelCompleted();
		EventsLoseProgresWarning.SetActive(EventsLoseProgresWarning.activeSelf || (isActive && progress > 0));
		
		eVENT_ID = Common.EGAME_MODE.COLLECT_ITEM_EVENT;
		isActive = EventsManager.GetEventsTimes()[eVENT_ID].GetIsEventOpen() && !EventCollectItems.GetDidWinAndCollectReward();
		progress = EventCollectItems.GetProgress();
		EventsLoseProgresWarning.SetActive(EventsLoseProgresWarning.activeSelf || (isActive && progress > 0));
		
		eVENT_ID = Common.EGAME_MODE.START_WITH_BOOSTER;
		isActive = EventsManager.GetEventsTimes()[eVENT_ID].GetIsEventOpen();
		progress = EventStartLevelWithBoost.GetProgress();
		EventsLoseProgresWarning.SetActive(EventsLoseProgresWarning.activeSelf || (isActive && progress > 0));

		EventsLoseProgresWarning.SetActive(false);
	}

	/// <summary>
	/// Restart and exit both call this to clear the progress of all five events.
	/// </summary>
	void ResetEventsProgress()
	{
		EventCollectItems.ResetProgress();
		EventCollectStars.ResetProgress();
		EventCompleteLevels.ResetProgress();
		EventStartLevelWithBoost.ResetProgress();
		TreeEventManager.ResetProgress();
	}
	
	public void OnClickMenu(){
		// Ignored while any menu panel is currently showing.
		if (MenuPanel.CurrentlyIn)
			return;

		Show();
		Audio.instance.playSound("Click", 0.05f);
	}
	
	public void RestartOnClick(){
		
		if(IsMoving)
			return;
		
		Audio.instance.playSound("Click", 0.05f);

		// Order inside the callback is restart, reset events, possible ad, analytics, then reload.
		// A level-over is reported only after 3 or more moves were used.
		Action oncomplete = () => {
			OverRideEvents.instance.OnRestart();
			ResetEventsProgress();
			AdsManager.CheckShowGameOverAd();
			int level = OverRideEvents.instance.GetHandlerFileLevel();
			int c = OverRideEvents.instance.GetCurrentLevel();
			if (OverRideEvents.instance.GetMovesUsed() >= 3)
			{
				if (AnalyticsHandler.instance != null) {
					AnalyticsHandler.instance.SendLevelOver(level, false, 0, 0, true, null, 0);
				}
			}
			StartGamePanel.instance.SetAsLevel(level, false);
			Hide();
		};


        if (Common.IsHeartsActive())
        {

            LoseHeartPanel.instance.ShowWitchAction(oncomplete, "Retry", this, true);
        }
        else
        {
            oncomplete();
        }
		
	}
	
	public void ExitOnClick(){
		
		if(IsMoving)
			return;
		
		Audio.instance.playSound("Click", 0.05f);

		// Both branches call BeforeSceneChange before loading; BubbleShooter always loads the
		// "Map" scene.
		Action oncomplete = () => {
			ResetEventsProgress();
            if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
            {
                LevelsMapData.BeforeSceneChange();
                SceneManager.LoadScene("Map");
            }
            else
            {
                LevelsMapData.BeforeSceneChange();
                SceneManager.LoadScene(OverRideEvents.instance.GetMapSceneName());
            }
            Hide();
		};
		
		if (Common.IsHeartsActive())
		{
			LoseHeartPanel.instance.ShowWitchAction(oncomplete, "Exit", this, false);
		}
		else
		{
			oncomplete();
		}
		
	}

	bool referance;
	public void ManageStart(){
		instance = this;
		SetReferance();
	}

	
	public int Priority(){
		return 0;
	}
	
	/// <summary>
	/// The mute buttons receive a RegisterToMute component, and only the music one is marked
	/// isMusic. Their click handlers fetch that component when clicked.
	/// </summary>
	void SetReferance(){
		
		if(referance)
			return;
		else
			referance = true;
		
		Transform[] Children = GetComponentsInChildren<Transform>(true);
		foreach(Transform child in Children){

			if(child.name.Equals("Text - Lose Events Progress")){
				EventsLoseProgresWarning = child.gameObject;
			}
			if(child.name.Equals("Button - Restart")){
				RestartButton = child.gameObject;
			}
			if(child.name.Equals("Text - disableHint")){
				DisableHintButtonText = child.GetComponent<Text>();
			}
			if(child.name.Equals("Button - Exit")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - Exit")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
					OnClickClosePanel();
				});
			}
			if(child.name.Equals("Button - Map")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - Map")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
					ExitOnClick();
				});
			}
			if(child.name.Equals("Button - Restart")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - Restart")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
					RestartOnClick();
				});
			}
			if(child.name.Equals("Button - DisableHint")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - DisableHint")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
					OnClickDisableHint();
				});
			}
			if(child.name.Equals("Button - MuteMusic")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - MuteMusic")){
				child.gameObject.AddComponent<RegisterToMute>().isMusic = true;
			}
			if(child.name.Equals("Button - MuteMusic")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
					child.GetComponent<RegisterToMute>().MuteOnClick();
				});
			}
			if(child.name.Equals("Button - MuteSound")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - MuteSound")){
				child.gameObject.AddComponent<RegisterToMute>();
			}
			if(child.name.Equals("Button - MuteSound")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
					child.GetComponent<RegisterToMute>().MuteOnClick();
				});
			}
		}
	}
}
