/*
 * Runs the end-of-level panel. One of the two SetUp overloads records and reports the result,
 * fills the texts, grants the coin reward and shows the panel. When the enter transition ends,
 * OnFinishEnter animates the earned stars one after another; while the piggy-bank area is visible,
 * each star also sends a coin flying into it. Child references and button listeners are found by
 * name once, from Awake or ManageStart, and SetUp depends on them. The click handlers return early
 * while IsMoving is true and otherwise go to the map scene, replay the level or start the next
 * one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverPanel : MenuPanel, IManageStart
{

    /// <summary>
    /// Startt sets this to the panel instance whenever it runs.
    /// </summary>
    public static GameOverPanel instnace;

    // sys
    public List<GameObject> old_coins = new List<GameObject>();

    public Text WinLoseText;
    public Text ScoreText;
    public Text RetryNextText;

    /// <summary>
    /// SetUp stores this and OnFinishEnter reads it, so SetUp must run before the enter transition
    /// finishes.
    /// </summary>
    private int starsCount;
    public Transform[] Stars;
    public GameObject[] StarsParticles;

    public GameObject CoinWon;
    public GameObject ShareParent;

    /// <summary>
    /// Kept from SetUp because the click handlers and the star animation run later and branch on
    /// it.
    /// </summary>
    private bool Win = false;
    private GameObject pigParent;
    private GameObject pigCoin;

    private GameObject HardParent;
    private GameObject ExtremeHardParent;

    public int Priority() {
        return 0;
    }

    #region ManageStart implementation
    public void ManageStart()
    {
        Startt();
    }
    #endregion

    /// <summary>
    /// Awake and ManageStart both call Startt; because of the flag in SetReferance, a second call
    /// only sets instnace again.
    /// </summary>
    public void Awake()
    {
        Startt();
    }

    public void Startt()
    {
        SetReferance();
        instnace = this;
    }

    /// <summary>
    /// Once set, the child scan and listener wiring are skipped, so each button keeps one listener
    /// even when Startt runs twice.
    /// </summary>
    private bool referance;
    private void SetReferance()
    {
        if (referance)
            return;
        referance = true;
        {
            // The arrays are rebuilt here, so any values set in the inspector are replaced by the
            // name lookups below; SetUp and AnimateStars index all three slots without null
            // checks, so every named child must exist.
            Stars = new Transform[3];
            StarsParticles = new GameObject[3];

            // Passing true also returns inactive children, so objects hidden in the scene, such as
            // hard1 and hard2, are still found; the panel's own transform is included too.
            foreach (var child in GetComponentsInChildren<Transform>(true))
            {
                if (child.name.Equals("Star1"))
                    Stars[0] = child;
                if (child.name.Equals("Star2"))
                    Stars[1] = child;
                if (child.name.Equals("Star3"))
                    Stars[2] = child;

                if (child.name.Equals("StarEffect1"))
                    StarsParticles[0] = child.gameObject;
                if (child.name.Equals("StarEffect2"))
                    StarsParticles[1] = child.gameObject;
                if (child.name.Equals("StarEffect3"))
                    StarsParticles[2] = child.gameObject;

                if (child.name.Equals("Text - Status"))
                    WinLoseText = child.GetComponent<Text>();
                if (child.name.Equals("Text - Score"))
                    ScoreText = child.GetComponent<Text>();
                if (child.name.Equals("Text - Play"))
                    RetryNextText = child.GetComponent<Text>();

                if (child.name.Equals("CoinWon"))
                    CoinWon = child.gameObject;
                if (child.name.Equals("ShareParent"))
                    ShareParent = child.gameObject;

                // Clearing first drops any listener set up in the scene, so only the handler added
                // next runs.
                if (child.name.Equals("Button - Exit"))
                    child.GetComponent<Button>().onClick.RemoveAllListeners();
                if (child.name.Equals("Button - Exit"))
                    child.GetComponent<Button>().onClick.AddListener(() => OnClickClose());

                if (child.name.Equals("Button - NextReplay"))
                    child.GetComponent<Button>().onClick.RemoveAllListeners();
                if (child.name.Equals("Button - NextReplay"))
                    child.GetComponent<Button>().onClick.AddListener(() => OnClickRetryNext());

                if (child.name.Equals("Button - Share"))
                    child.GetComponent<Button>().onClick.RemoveAllListeners();
                if (child.name.Equals("Button - Share"))
                    child.GetComponent<Button>().onClick.AddListener(() => OnClickShare());

                if (child.name.Equals("PigParent"))
                    pigParent = child.gameObject;
                if (child.name.Equals("Image-pigCoin"))
                    pigCoin = child.gameObject;

                if (child.name.Equals("PiggyBankButton"))
                    child.GetComponent<Button>().onClick.RemoveAllListeners();
                if (child.name.Equals("PiggyBankButton"))
                    child.GetComponent<Button>().onClick.AddListener(() => PiggyBankPanel.instance.Show());

                if (child.name.Equals("hard1"))
                {
                    HardParent = child.gameObject;
                    HardParent.SetActive(false);
                }
                if (child.name.Equals("hard2"))
                {
                    ExtremeHardParent = child.gameObject;
                    ExtremeHardParent.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt never shifts an entry that has not been visited yet; the list
    /// ends up empty whether or not its clones still exist.
    /// </summary>
    void OnEnable()
    {
        for (int i = old_coins.Count - 1; i >= 0; i--)
        {
            if (old_coins[i] != null)
                GameObject.Destroy(old_coins[i]);

            old_coins.RemoveAt(i);
        }
    }


    public void OnClickShare()
    {
        MapMenuPanel.Share();
    }

    /// <summary>
    /// The result is reported to analytics and achievements before the UI is filled; the panel
    /// opens through Show() partway through, and its reward texts are set after that.
    /// </summary>
    public void SetUp(GameOverData gameOverData)
    {
        FirebaseImp.instance.DenyNewValues();

        bool win = gameOverData.win;
        this.Win = win;
        bool reward = gameOverData.reward;
        int score = gameOverData.score;
        int movesUsed = gameOverData.movesUsed;

        int levelIndex = OverRideEvents.instance.GetCurrentLevel();
        int hardLevelIndex = OverRideEvents.instance.GetHardLevelIndex(levelIndex);
        ShareParent.SetActive(Win);

        if (Win)
        {
            GooglePlayGameServicesImp.instance.UnlockAchivment(levelIndex);
        }
        // Stores 1 for a win and 0 for a loss under this key.
        PlayerPrefs.SetInt("lstgmwn", win ? 1 : 0);

        if (AnalyticsHandler.instance != null)
            AnalyticsHandler.instance.SendLevelOver((OverRideEvents.instance.GetHandlerFileLevel()), win, score, movesUsed, false, gameOverData, gameOverData.trysToWin);

        if (Common.GAME_MODE == Common.EGAME_MODE.TOP_SCORE_WEB_EVENT && win)
            EventTopScoreWebPanel.Sync(score + "", levelIndex + "");

        AdsManager.CheckShowGameOverAd();

		// Losing any level with an index below 20 also triggers the low-level handler.
		if (!win && levelIndex < 20) 
        {
            OnDidntWinLowLevel ();
		}

        WinLoseText.text = "Game " + (win ? "Won" : "Lost");
        RetryNextText.text = (win ? "Next" : "Retry");
        ScoreText.text = "Score : " + GetScore().ToString();

        starsCount = GetStarsCount();
        // Stars start at zero scale and stay hidden until AnimateStars grows the earned ones.
        for (int i = 0; i < Stars.Length; i++)
            Stars[i].localScale = Vector3.zero;

        // The piggy-bank area appears only on a win at level index 45 or above while the bank is
        // neither claimed nor full; AnimateStars checks this visibility to decide whether to spawn
        // coins.
        pigParent.SetActive(win && levelIndex >= 45 && !PiggyBankPanel.instance.GetIsClaimed() && !PiggyBankPanel.instance.GetIsFull());

        Show();
        if (win)
        {
        Audio.instance.playSound("GameWin", 0.05f);
        }
        if(!win){
        Audio.instance.playSound("GameLose", 0.05f);
        }
        CoinWon.SetActive(reward);
        // The coin message and the score text share one spot, so exactly one of them is visible.
        ScoreText.gameObject.SetActive(!reward);
        if (reward)
        {
            
            // "cur" holds the coin balance, and GetInt returns 0 when the key is absent. Example:
            // with a balance of 10, a subscriber gets 14 and a green "you won +4"; anyone else
            // gets 12 and a white "you won +2".
            int cur = PlayerPrefs.GetInt("cur");
            bool isSub = SubscriptionState.Load("subscription1").GetIsActive();

            Text txt = CoinWon.GetComponentInChildren<Text>();
            txt.text = "you won +";
            txt.text += isSub ? "4" : "2";
            txt.color = isSub ? Color.green : Color.white;

            cur += isSub ? 4 : 2;
            PlayerPrefs.SetInt("cur", cur);
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, isSub ? 4 : 2);

            // Receives the same amount that was just added to the balance.
            SpinnigCoinsAnim.lastDelta = isSub ? 4 : 2;
        }

        // When hearts are active, a win restores one life; a loss takes nothing here.
        if (win && Common.IsHeartsActive())
            LivesManager.AddOneLive();

        // All effects start off; AnimateStars turns on only those of earned stars, and only on a
        // win.
        for (int i = 0; i < StarsParticles.Length; i++)
            StarsParticles[i].SetActive(false);

        // The predicate reports whether this panel's GameObject is active at the moment it is
        // called.
        BottomOfferPanel.instance.Show(() => gameObject.activeSelf);
    }

    /// <summary>
    /// Same flow as the GameOverData overload, but with the values passed in separately: analytics
    /// gets null instead of the data object, DenyNewValues is not called, and the share area is set
    /// after the ad check. Changes to one overload usually need the same change in the other.
    /// </summary>
    public void SetUp(bool win, bool reward, int score, int movesUsed, int trysToWin = 0)
    {
        PlayerPrefs.SetInt("lstgmwn", win ? 1 : 0);
        int levelIndex = OverRideEvents.instance.GetCurrentLevel();
        int hardLevelIndex = OverRideEvents.instance.GetHardLevelIndex(levelIndex);

        

        if (AnalyticsHandler.instance != null)
            AnalyticsHandler.instance.SendLevelOver((OverRideEvents.instance.GetHandlerFileLevel()), win, score, movesUsed, false, null, trysToWin);

        if (Common.GAME_MODE == Common.EGAME_MODE.TOP_SCORE_WEB_EVENT && win)
            EventTopScoreWebPanel.Sync(score + "", levelIndex + "");

        AdsManager.CheckShowGameOverAd();

		if (!win && levelIndex < 20) 
        {
            OnDidntWinLowLevel ();
		}

        Win = win;
        ShareParent.SetActive(Win);
        if (Win)
        {
            GooglePlayGameServicesImp.instance.UnlockAchivment(levelIndex);
        }


        WinLoseText.text = "Game " + (win ? "Won" : "Lost");
        RetryNextText.text = (win ? "Next" : "Retry");
        ScoreText.text = "Score : " + GetScore().ToString();

        starsCount = GetStarsCount();
        for (int i = 0; i < Stars.Length; i++)
            Stars[i].localScale = Vector3.zero;

        pigParent.SetActive(win && levelIndex >= 45 && !PiggyBankPanel.instance.GetIsClaimed() && !PiggyBankPanel.instance.GetIsFull());

        Show();
        if (win)
        {
        Audio.instance.playSound("GameWin", 0.05f);
        }
        if(!win){
        Audio.instance.playSound("GameLose", 0.05f);
        }

        CoinWon.SetActive(reward);
        ScoreText.gameObject.SetActive(!reward);
        if (reward)
        {
            
            int cur = PlayerPrefs.GetInt("cur");
            bool isSub = SubscriptionState.Load("subscription1").GetIsActive();

            Text txt = CoinWon.GetComponentInChildren<Text>();
            txt.text = "you won +";
            txt.text += isSub ? "4" : "2";
            txt.color = isSub ? Color.green : Color.white;

            cur += isSub ? 4 : 2;
            PlayerPrefs.SetInt("cur", cur);
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_GAIN, isSub ? 4 : 2);

            SpinnigCoinsAnim.lastDelta = isSub ? 4 : 2;
        }

        if (win && Common.IsHeartsActive())
            LivesManager.AddOneLive();

        for (int i = 0; i < StarsParticles.Length; i++)
            StarsParticles[i].SetActive(false);

        BottomOfferPanel.instance.Show(() => gameObject.activeSelf);



    }

	private void OnDidntWinLowLevel() {
        OverRideEvents.instance.OnDidntWinLowLevel();
	}

    private int GetScore()
    {
        return OverRideEvents.instance.GetScore();
    }

    private int GetStarsCount()
    {
        return OverRideEvents.instance.GetStarsCount();
    }

    private string GetMapSceneName()
    {
        return OverRideEvents.instance.GetMapSceneName();
    }

    private string GetGameSceneName()
    {
        return OverRideEvents.instance.GetGameSceneName();
    }

    /// <summary>
    /// Hides the panel, clears CurrentlyIn, flags MapPositioner when needed and then loads the map
    /// scene.
    /// </summary>
    public void OnClickClose()
    {
        if (IsMoving)
            return;

        Hide();
        MenuPanel.CurrentlyIn = null;
        Audio.instance.playSound("Click", 0.05f);
        LevelsMapData.BeforeSceneChange();
        int levelIndex = OverRideEvents.instance.GetCurrentLevel();
        int maxLevel = PlayerPrefs.GetInt("mlc");
        // "mlc" holds the stored maximum level. Example: winning level index 7 while mlc is 7 in
        // NORMAL mode sets ArrivedFromLevelWon; winning index 5 with the same mlc does not.
        if (Win && levelIndex == maxLevel && Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
        {
            MapPositioner.ArrivedFromLevelWon = true;
        }
        SceneManager.LoadScene(GetMapSceneName());
    }

    public void OnClickRetryNext()
    {
        if (IsMoving)
            return;

        Audio.instance.playSound("Click", 0.05f);

        int levelIndex = OverRideEvents.instance.GetCurrentLevel();
        int maxLevel = PlayerPrefs.GetInt("mlc");
        // The flag is set before the action runs, so it is already in place if the action is
        // delayed.
        if (Win && levelIndex == maxLevel && Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
        {
            MapPositioner.ArrivedFromLevelWon = true;
        }

        // levelIndex is captured here and used whenever the action runs.
        System.Action toOnClickRetryNext = () =>
        {
            Hide();
            MenuPanel.CurrentlyIn = null;
            LevelsMapData.BeforeSceneChange();

            // A normal-mode win on index 0 or 1 starts the next level at once; for example,
            // winning index 1 calls PlayLevel(2, 2, ""). Other wins return to the map, and losses
            // call SetAsLevel on the same level.
            if ((levelIndex < 2) && Win && Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
            {
                StartGamePanel.PlayLevel(levelIndex + 1, levelIndex + 1, string.Empty);
            }
            else if(Win)
                SceneManager.LoadScene(GetMapSceneName());
            else
                StartGamePanel.instance.SetAsLevel(levelIndex, true);
        };

        // Retrying after a loss needs a life when hearts are active. With none left,
        // FillHeartsPanel opens with Show and this panel, and the action is not run on that click.
        if (!Win)
        {
            if (Common.IsHeartsActive())
            {
                if (LivesManager.GetLivesLeft() > 0)
                    toOnClickRetryNext();
                else
                    FillHeartsPanel.instance.ShowWithAction(Show, this);
            }
            else
                toOnClickRetryNext();
        }
        else
            toOnClickRetryNext();



    }

    /// <summary>
    /// Uses the starsCount stored by SetUp.
    /// </summary>
    public override void OnFinishEnter()
    {
        StartCoroutine(AnimateStars(starsCount));
    }

    /// <summary>
    /// Stars are animated one at a time. Each earned star grows from 0.2 to 1.1 scale and then
    /// settles at 1.0, taking 0.15 s per phase, about 0.3 s per star. Stars beyond the count stay
    /// at zero scale, and a count of 0 animates nothing.
    /// </summary>
    IEnumerator AnimateStars(int stars)
    {
        float speedSlow = 0.15f;
        Vector3 startScale = Vector3.one * 0.2f;
        Vector3 midScale = Vector3.one * 1.1f;
        Vector3 endScale = Vector3.one;
        float speedA = speedSlow;

        for (int i = 0; i < Stars.Length; i++)
        {
            if (i > (stars - 1))
                continue;

            // The sound and particle effect play only on a win; after a loss the stars still grow,
            // but silently.
            if (Win)
            {
            	Audio.instance.playSound("StarAchived", 0.05f);
                StarsParticles[i].SetActive(true);
            }

            float startTime = Time.time;
            float normalize = 0;


            while (normalize < 1)
            {
                // Elapsed time divided by the phase length, clamped to 1, so the last frame lands
                // exactly on the target whatever the frame rate. Example: at 0.075 s, normalize is
                // 0.5 and the scale is 0.65.
                normalize = (Time.time - startTime) / speedA;
                normalize = normalize > 1 ? 1 : normalize;

                Stars[i].localScale = Vector3.Lerp(startScale, midScale, normalize);

                yield return null;
            }

            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speedA;
                normalize = normalize > 1 ? 1 : normalize;

                Stars[i].localScale = Vector3.Lerp(midScale, endScale, normalize);

                yield return null;
            }

            // Starts a separate coroutine, so the coin flies while the next star is still growing.
            if (pigParent.activeInHierarchy)
                StartCoroutine(AddPigCoin(Stars[i]));
        }
    }

    /// <summary>
    /// Clones the hidden coin template under the template's parent and starts it at the star's
    /// position. Over 0.2 s the clone shrinks from 1.4 times the template's scale to 1.0 while
    /// moving to the template's position, and then adds 2 coins to the bank. Example: three stars
    /// add 6 coins.
    /// </summary>
    IEnumerator AddPigCoin(Transform source)
    {
        GameObject clone = Instantiate(pigCoin);
        clone.transform.SetParent(pigCoin.transform.parent);
        clone.transform.localScale = pigCoin.transform.localScale;
        clone.transform.position = source.transform.position;
        clone.SetActive(true);

        // If the panel is disabled mid-flight, Unity stops this coroutine, so AddCoins never runs
        // for that clone; the next OnEnable then destroys it.
        old_coins.Add(clone);

        Vector3 startScale = clone.transform.localScale * 1.4f;
        Vector3 endScale = clone.transform.localScale;
        float speedA = 0.2f;

        float startTime = Time.time;
        float normalize = 0;


        while (normalize < 1)
        {
            normalize = (Time.time - startTime) / speedA;
            normalize = normalize > 1 ? 1 : normalize;

            clone.transform.localScale = Vector3.Lerp(startScale, endScale, normalize);
            // The start point is read again every frame, so the path follows the star even while
            // it is still scaling.
            clone.transform.position = Vector3.Lerp(source.position, pigCoin.transform.position, normalize);

            yield return null;
        }
        PiggyBankPanel.instance.AddCoins(2);
        // The sound is chosen by the bank's state after the coins are added, so the coin that
        // fills the bank plays the second sound.
        if (!PiggyBankPanel.instance.GetIsFull())
            Audio.instance.playSound("coins_pop", 0.05f);
        else
            Audio.instance.playSound("BlockBlast2-glasshit", 0.05f);

        Destroy(clone);
    }

}
