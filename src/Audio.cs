/*
 * Keeps one audio object alive across scenes. It collects child AudioSources into a name-keyed
 * table of sound effects and plays the separate music source. It stores the music and sound mute
 * flags in PlayerPrefs and keeps every registered mute button's tint in step with them. Sound
 * effects go through playSound, which drops repeats of the same name within a time gap, and each
 * frame Escape or Q opens the pause or exit panel depending on game type and active scene.
 */
using System.Collections.Generic;
using BubbleShooter;
using UnityEngine;
using UnityEngine.UI;

public class Audio : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake only; later copies destroy themselves, so other scripts reach the
	/// surviving object through this field.
	/// </summary>
	public static Audio instance;

	public AudioSource GameMusic;   // Linked in Inspector or assign programmatically

	public Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
	public bool MuteM,MuteS;
	private List<Button> MuteButtonsM = new List<Button>(); 
	private List<Button> MuteButtonsS = new List<Button>(); 
	public Sprite[] MuteSprites;
	// Track sound timings
	public Dictionary<string, float> soundsPlayTime = new Dictionary<string, float>();

	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		instance = this;

		// Initialize all non-music AudioSources
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
		{
			if (source != GameMusic) // Skip background music
			{
				// A source directly under this object keeps its own name, while a deeper one is
				// prefixed, so 'Pop' under child 'Balls' becomes 'Balls_Pop'. Add throws on a
				// repeated key.
				string prefix = source.transform.parent == transform ? string.Empty : source.transform.parent.name + "_";
				sounds.Add(prefix + source.name, source);
			}
		}
	}

	void Start()
	{
		// A missing key reads as 0, so both channels start unmuted when nothing has been saved
		// yet.
		MuteM = PlayerPrefs.GetInt("mutem") == 1 ? true : false;
		MuteS = PlayerPrefs.GetInt("mutes") == 1 ? true : false;
		// Start background music
		if (GameMusic != null)
		{
			if (!MuteM)
			{
				GameMusic.Play();	
			}
			else
			{
				GameMusic.Pause();
			}
		}
	}
	/// <summary>
	/// Flips the music or sound flag and saves it as 1 or 0, pausing or resuming music for the
	/// music channel, then refreshes button tints. Sound muting only stops later playSound calls.
	/// </summary>
	public void MuteButton(bool isMusic)
	{
		if (isMusic)
		{
			if (MuteM)
			{
				PlayerPrefs.SetInt("mutem",0);
				MuteM = false;
				// UnPause background music
				if (GameMusic != null)
				{
					GameMusic.Play();
				}
			}
			else
			{
				PlayerPrefs.SetInt("mutem",1);
				MuteM = true;

				// Pause background music
				if (GameMusic != null)
				{
					GameMusic.Pause();
				}
			}																
		}
		else
		{
			if (MuteS)
			{
				PlayerPrefs.SetInt("mutes",0);
				MuteS = false;
			}			
			else
			{
				PlayerPrefs.SetInt("mutes",1);
				MuteS = true;
			}			
		}
		MuteGraphicsSet();
	}

	public void RegisterToMute(Button btn, bool isMusic)
	{
		if (isMusic)
		{
			MuteButtonsM.Add(btn);
		}
		else
		{
			MuteButtonsS.Add(btn);
		}
		MuteGraphicsSet();
	}
	
	private void MuteGraphicsSet()
	{
		// Walks backwards so that removing a destroyed button does not skip the next entry;
		// Unity's null check also catches destroyed objects.
		for (int i = MuteButtonsM.Count - 1;i >= 0;i--)
		{
			if (MuteButtonsM[i] == null)
			{
				MuteButtonsM.Remove(MuteButtonsM[i]);
			}
		}
		
		foreach (var muteButton in MuteButtonsM)
		{
			// Muted buttons fade to 70% alpha.
			muteButton.image.color = MuteM ? new Color(1,1,1,0.7f) : Color.white;
		}
		
		for (int i = MuteButtonsS.Count - 1;i >= 0;i--)
		{
			if (MuteButtonsS[i] == null)
			{
				MuteButtonsS.Remove(MuteButtonsS[i]);
			}
		}
		
		foreach (var muteButton in MuteButtonsS)
		{
			muteButton.image.color = MuteS ? new Color(1,1,1,0.7f) : Color.white;
		}
	}
	/// <summary>
	/// Returns null when sounds are muted, the name is unknown, or the same name played less than
	/// the gap ago. With the default 0.05, a play at 3.00 means a call at 3.03 is dropped and one
	/// at 3.06 plays. PlayOneShot lets plays overlap on one source.
	/// </summary>
	public AudioSource playSound(string soundName, float gapBetweenSounds = 0.05f)
	{
		if (!MuteS)
		{
			if (sounds.ContainsKey(soundName))
			{
				if (!soundsPlayTime.ContainsKey(soundName))
				{
					soundsPlayTime.Add(soundName,0f);
				}

				if (Time.time - soundsPlayTime[soundName] < gapBetweenSounds)
				{
					return null;
				}
				else
				{
					soundsPlayTime[soundName] = Time.time;
				}

				sounds[soundName].PlayOneShot(sounds[soundName].clip);
				return sounds[soundName];
			}
		}
		return null;
    }
    private void Update()
    {
        // In the bubble shooter game scene, the pause panel opens only when no menu panel is open
        // and the grid reports balls ready. On the map, the exit panel opens and remembers the
        // current panel to reopen after closing.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q))
        {
            if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameBbl")
                {
                    if (PauseGamePanel.instance != null && MenuPanel.CurrentlyIn == null &&
                        GridMovement.instance.BallsReady)
                    {
                        PauseGamePanel.instance.Show();
                    }
                }
                else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Map")
                {
                    if (MenuPanel.CurrentlyIn != ExitGamePanel.instance)
                    {
                        ExitGamePanel.instance.ShowAfterClose = MenuPanel.CurrentlyIn;
                        ExitGamePanel.instance.Show();
                    }
                }
            }
            else
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name ==
                    OverRideEvents.instance.GetGameSceneName())
                {
                    if (PauseGamePanel.instance != null && MenuPanel.CurrentlyIn == null)
                    {
                        PauseGamePanel.instance.Show();
                    }
                }
                else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name ==
                         OverRideEvents.instance.GetMapSceneName())
                {
                    if (MenuPanel.CurrentlyIn != ExitGamePanel.instance)
                    {
                        // Going back from these event maps switches to normal mode and loads the
                        // main map instead of offering exit.
                        if (OverRideEvents.instance.GetMapSceneName() == "TreeEventMap" 
                            || OverRideEvents.instance.GetMapSceneName() == "HillEventMap")
                        {
                            Common.GAME_MODE = Common.EGAME_MODE.NORMAL;
                            LevelsMapData.BeforeSceneChange();
                            UnityEngine.SceneManagement.SceneManager.LoadScene("Map");
                        }
                        else
                        {
                            ExitGamePanel.instance.ShowAfterClose = MenuPanel.CurrentlyIn;
                            ExitGamePanel.instance.Show();
                        }
                    }
                }
            }
        }
        
    }
}
