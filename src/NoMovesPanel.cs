/*
 * Runs the out-of-moves offer panel, where the player can spend coins stored under the "cur" key
 * on extra moves plus bonus boosts, watch a reward video or follow a cross-promotion install for
 * free moves, or close and give up. Awake and ManageStart both call Startt; its child-name scan
 * runs only once and wires the buttons, while the move amounts come from OverRideEvents. Callers
 * enter through ShowWithIndex, which stores showIndex before Show. Every price, move count and
 * boost count then scales with that index. Moves are granted through AddMoves, which hides the
 * panel and passes the count to OverRideEvents.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class NoMovesPanel : MenuPanel, IManageStart {

	/// <summary>
	/// Set by every Startt call, so it refers to the last panel that ran Startt.
	/// </summary>
	public static NoMovesPanel instnace;

	/// <summary>
	/// Raised only after a coin purchase has been paid for and its moves and boosts credited.
	/// </summary>
	public event System.Action OnBoostBought;
	/// <summary>
	/// Base coin price, which GetBuyMovesCost multiplies by showIndex + 1; for example, showIndex 2
	/// costs 75 when IAP is active.
	/// </summary>
	private const int BuyMovesCost = 25;
	/// <summary>
	/// Comes from element 1 of GetMoreMovesAmounts, while RewardMovesAmount comes from element 0.
	/// OnEnable overwrites RewardMovesAmount each time the panel is enabled.
	/// </summary>
	private int BuyMovesAmount;
    private int RewardMovesAmount;
    public Text RewardBtnText;
	public Text DescriptionText;
	public Text MovesNumberText;
	public RectTransform RewardBtnRect;

    /// <summary>
    /// Every child named "Text - Price" is collected here, and Show writes the same cost into each
    /// one.
    /// </summary>
    public List<Text> PriceText = new List<Text>();
    
    private CPdata cpdata;
   
    /// <summary>
    /// AddMoves sets this and OnEnable clears it; while it is true, Update calls Hide on every
    /// frame.
    /// </summary>
    private bool forceHideBugFix;

    public int Priority()
    {
        return 0;
    }

    public void ManageStart()
    {
        Startt();
    }

    private GameObject HardParent, ExtremeHardParent;
    private GameObject VideoParent, NoVideoParent;

    public void Awake()
    {
        Startt();
    }

    /// <summary>
    /// Runs from both Awake and ManageStart. SetReferance ignores the second call, but the move
    /// amounts and instnace are set again.
    /// </summary>
    public void Startt()
    {
        SetReferance();
        BuyMovesAmount = OverRideEvents.instance.GetMoreMovesAmounts()[1];
        RewardMovesAmount = OverRideEvents.instance.GetMoreMovesAmounts()[0];
        instnace = this;
    }

    bool referance;
	/// <summary>
	/// Looks up children by exact name, inactive ones included. Each button's listeners are removed
	/// before one handler is added, so it ends up with a single handler. VideoParent and
	/// NoVideoParent must exist, because they are used without a check after the loop.
	/// </summary>
	void SetReferance(){

        bool en = true;

		if(referance)
			return;
		else
			referance = true;
	
		Transform[] Children = GetComponentsInChildren<Transform>(true);
		foreach(Transform child in Children){
			if(child.name.Equals("Text - Reward")){
				RewardBtnText = child.GetComponent<Text>();
			}
			if(child.name.Equals("Text - Price")){
				PriceText.Add(child.GetComponent<Text>());
			}
			if(child.name.Equals("Text - Description")){
				DescriptionText = child.GetComponent<Text>();
			}
			if(child.name.Equals("Text - MovesNumber")){
				MovesNumberText = child.GetComponent<Text>();
			}
			if(child.name.Equals("Button - Video")){
				RewardBtnRect = child.GetComponent<RectTransform>();
			}
			if(child.name.Equals("Button - Exit")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - Exit")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
						OnClickHide();
				});
			}
			if(child.name.Equals("Button - Buy")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - Buy")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
						OnClickBuy();
				});
			}
			if(child.name.Equals("Button - Video")){
				child.GetComponent<Button>().onClick.RemoveAllListeners();
			}
			if(child.name.Equals("Button - Video")){
				child.GetComponent<Button>().onClick.AddListener(delegate{
						OnClickWAtch();
				});
			}
			if(child.name.Equals("Button - Video")){
				// The video button receives a VideoReadyListener component; the referance guard
				// keeps it from being added twice.
				child.gameObject.AddComponent<VideoReadyListener>();
			}
            
            if (child.name.Equals("hard1"))
            {
                HardParent = child.gameObject;
                // Both hard1 and hard2 start hidden, and nothing in this class shows them again.
                HardParent.SetActive(false);
            }

            if (child.name.Equals("hard2"))
            {
                ExtremeHardParent = child.gameObject;
                ExtremeHardParent.SetActive(false);
            }
            
            if(child.name.Equals("VideoParent"))
            {
                VideoParent = child.gameObject;
            }
            if (child.name.Equals("NoVideoParent"))
            {
                NoVideoParent = child.gameObject;
            }
        }

        // The video group and the no-video group are shown in turn by the same ProjectSelector
        // flag, so only one of them is visible.
        VideoParent.SetActive(ProjectSelector.instance.EnableNoMovesVideo == en);
        NoVideoParent.SetActive(!ProjectSelector.instance.EnableNoMovesVideo);
    }

    /// <summary>
    /// When GetIs8RewardMoves is true the amount is a flat 10. Otherwise the base gains up to 2;
    /// for example, a base of 5 at showIndex 3 gives 5 + min(3,2) = 7.
    /// </summary>
    int GetBuyMovesAmount()
    {
        if (AnalyticsHandler.GetIs8RewardMoves())
            return 10;

        return BuyMovesAmount + Mathf.Min(showIndex, 2);
    }

    /// <summary>
    /// When GetIs8RewardMoves is true the reward is a flat 8. Otherwise it drops by one per
    /// showIndex, down to a floor of 4; for example, 6 at showIndex 3 gives max(3,4) = 4.
    /// </summary>
    int GetrewardMovesAmount()
    {
        if (AnalyticsHandler.GetIs8RewardMoves())
            return 8;

        return Mathf.Max(RewardMovesAmount -showIndex, 4);
    }

    void SetText(){
		// The description and the number label both show the buy amount, not the reward amount.
		DescriptionText.text = "Get " + GetBuyMovesAmount() + " more moves?";
		MovesNumberText.text = "+" + GetBuyMovesAmount();
    }

    /// <summary>
    /// Picks video mode or install mode on every enable. If CrossPromotion.instance is null, cpdata
    /// keeps whatever value it had before.
    /// </summary>
    void OnEnable()
    {
        if (CrossPromotion.instance != null)
        {
            cpdata = CrossPromotion.instance.GetInstallReward();
        }

        if (cpdata == null)
        {
            RewardMovesAmount = OverRideEvents.instance.GetMoreMovesAmounts()[0];
            RewardBtnText.text = "watch video\n" + GetrewardMovesAmount().ToString() + " moves";
            RewardBtnRect.sizeDelta = new Vector2(90, RewardBtnRect.sizeDelta.y);
        }
        else
        {
            // Install mode fixes the reward base at 10 and widens the button to 130 so the longer
            // label fits, against 90 in video mode.
            RewardMovesAmount = 10;
            RewardBtnText.text = "install new game\n" + GetrewardMovesAmount().ToString() + " moves";
            RewardBtnRect.sizeDelta = new Vector2(130, RewardBtnRect.sizeDelta.y);
        }

        // Cleared here so a freshly enabled panel is not hidden at once by Update.
        forceHideBugFix = false;
        SetText();
    }

    int showIndex;
    /// <summary>
    /// i chooses the price, move and boost tier used by every getter below.
    /// </summary>
    public void ShowWithIndex(int i, int levelNumber){

        int index = OverRideEvents.instance.GetHardLevelIndex(levelNumber);

        showIndex = i;
        Show();
    }

    void Update()
    {
        // Refreshes the boost display every 1.5 s while the panel is open, so a change in
        // subscription shows up without reopening it.
        if (Time.time - lastRefreshTime > 1.5f)
        {
            lastRefreshTime = Time.time;
            SetByShowIndex();
        }
        if(forceHideBugFix)
        {
            Hide();
        }
    }

    private float lastRefreshTime;
    /// <summary>
    /// The children are named the other way round from the array: b1 shows boostAmounts[2] and b3
    /// shows boostAmounts[0]. The whole group hides when boostAmounts[2] is zero, because that is
    /// the first boost to unlock.
    /// </summary>
    private void SetByShowIndex()
    {
        int[] boostAmounts = GetBoostsAmountByIndex();

        Transform BoostParent = transform.Find("BoosterBonusParent");
        
        Transform Boost3 = BoostParent.transform.Find("b1");
        Transform Boost2 = BoostParent.transform.Find("b2");
        Transform Boost1 = BoostParent.transform.Find("b3");

        BoostParent.gameObject.SetActive((boostAmounts[2] > 0));
        Boost3.gameObject.SetActive((boostAmounts[2] > 0));
        Boost2.gameObject.SetActive((boostAmounts[1] > 0));
        Boost1.gameObject.SetActive((boostAmounts[0] > 0));

        Boost3.gameObject.GetComponentInChildren<Text>().text = "x" + boostAmounts[2];
        Boost2.gameObject.GetComponentInChildren<Text>().text = "x" + boostAmounts[1];
        Boost1.gameObject.GetComponentInChildren<Text>().text = "x" + boostAmounts[0];

        SubscriptionState subscriptionState = SubscriptionState.Load("subscription1");
        bool isSubscriptionActive = subscriptionState.GetIsActive();

        Boost3.gameObject.GetComponentInChildren<Text>().color = (isSubscriptionActive ? Color.green : Color.white);
        Boost2.gameObject.GetComponentInChildren<Text>().color = (isSubscriptionActive ? Color.green : Color.white);
        Boost1.gameObject.GetComponentInChildren<Text>().color = (isSubscriptionActive ? Color.green : Color.white);

        float pivot = 0;

        // Shifts the group 10 to the right for each hidden later boost to keep it centred; for
        // example, with only boostAmounts[2] above zero the pivot is 20.
        pivot += boostAmounts[1] > 0 ? 0 : 10;
        pivot += boostAmounts[0] > 0 ? 0 : 10;

        BoostParent.localPosition = new Vector3(pivot, BoostParent.localPosition.y, BoostParent.localPosition.z);
    }

    /// <summary>
    /// Tracing showIndex gives these (b1,b2,b3) values: 0 gives (0,0,0), 1 gives (1,0,0), 2 gives
    /// (1,1,0), 3 gives (1,1,1) and 4 gives (2,1,1). Each later boost starts one index later and
    /// gains one more every 4 indices. An active subscription doubles all three.
    /// </summary>
    private int[] GetBoostsAmountByIndex()
    {
        if (AnalyticsHandler.GetIs8RewardMoves())
        {
            return new int[] { 0, 0, 0 };
        }
        
        int b1 = Mathf.Min(1, showIndex) + Mathf.FloorToInt(showIndex / 4);
        int b2 = Mathf.Min(1, Mathf.Max(0, showIndex - 1)) + Mathf.Max(0, Mathf.FloorToInt((showIndex-1) / 4));
        int b3 = Mathf.Min(1, Mathf.Max(0, showIndex - 2)) + Mathf.Max(0, Mathf.FloorToInt((showIndex - 2) / 4));

        SubscriptionState subscriptionState = SubscriptionState.Load("subscription1");
        bool isSubscriptionActive = subscriptionState.GetIsActive();

        if (isSubscriptionActive)
        {
            b3 *= 2;
            b2 *= 2;
            b1 *= 2;
        }

        // The order is reversed, so OnClickBuy credits b3 to GetBoostKey(1) and b1 to
        // GetBoostKey(3).
        return new int[] { b3, b2, b1 };
    }

    public override void Show()
    {
        base.Show();
        // BottomOfferPanel gets a predicate that stays true only while this panel's GameObject is
        // active.
        BottomOfferPanel.instance.Show(()=> { return gameObject.activeSelf; });
        SetByShowIndex();
        for (int i = 0; i < PriceText.Count; i++)
        {
            PriceText[i].text = GetBuyMovesCost().ToString();
        }
        
    }

    public override void OnFinishEnter()
    {
        GameCurrency.instance.Show();
    }

    /// <summary>
    /// When IAP is inactive the price is a flat 9. Otherwise it is 25, 50, 75 and so on as
    /// showIndex rises.
    /// </summary>
    int GetBuyMovesCost(){

        if (!AnalyticsHandler.instance.IsIAPActive())
            return 9;

        return BuyMovesCost * (showIndex + 1);
    }
	/// <summary>
	/// Clicks are ignored while the panel is moving. Without enough coins, the IAP panel opens if
	/// it can show and returns to this panel when it closes; if it cannot show, nothing happens.
	/// Coins are saved before the moves and boosts are added.
	/// </summary>
	public void OnClickBuy(){
		
		if(IsMoving)
			return;
		
		Audio.instance.playSound("Click", 0.05f);
		
		int cur = PlayerPrefs.GetInt("cur");
		int price = GetBuyMovesCost();
		if(price > cur){ //show iap
            if (IAPPanel.CanShow())
            {
                IAPPanel.instance.ShowAfterClose = this;
                Hide();
                IAPPanel.instance.Show();
            }
		}
		else{
			cur -= price;
			
			PlayerPrefs.SetInt("cur", cur);
			
			AddMoves(GetBuyMovesAmount());

            int[] arr = GetBoostsAmountByIndex();
            for (int i = 0; i < arr.Length; i++)
            {
                PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey(i + 1), PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(i + 1)) + arr[i]);
            }

            if (OnBoostBought != null)
                OnBoostBought();

            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.COIN_USE, price);
			ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOUGHT_MORE_MOVES, price);
		}
	}
	
	/// <summary>
	/// In video mode the moves are granted only in the reward callback. In install mode they are
	/// granted at once, the store page for cpdata.package is opened, and cpdata is cleared.
	/// OnEnable is then run again so the button goes back to video mode.
	/// </summary>
	public void OnClickWAtch(){
		
		if(IsMoving)
			return;


		if (cpdata == null)
        {
            Audio.instance.playSound("Click", 0.05f);
            
            Action oncomplete = () => {
                AddMoves(GetrewardMovesAmount());
                ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOUGHT_MORE_MOVES, 2);
            };

            AdsManager.ShowRewardVideo(oncomplete);
		}
        else
        {
            AddMoves(GetrewardMovesAmount());
            cpdata.OnClickedRewardInstall();

            Application.OpenURL("https://play.google.com/store/apps/details?id=" + cpdata.package);

            cpdata = null;
            
            OnEnable();
        }
	}

	/// <summary>
	/// IsMoving is reset before Hide. forceHideBugFix then keeps Update hiding the panel until it
	/// is enabled again.
	/// </summary>
	public void AddMoves(int amount){
		GameCurrency.instance.UpdateAmount();
		GameCurrency.instance.Hide();
		IsMoving = false;
		Hide();
		OverRideEvents.instance.OnMoreMoves(amount);
        forceHideBugFix = true;
    }
	
	/// <summary>
	/// When hearts are active, the close goes through a LoseHeartPanel confirmation first. The
	/// IsMoving check sits inside the callback, so it is evaluated when the callback runs rather
	/// than at the click.
	/// </summary>
	public void OnClickHide(){

		Action oncomplete = () => {

			if(IsMoving)
				return;

			Audio.instance.playSound("Click", 0.05f);
			GameCurrency.instance.Hide();
            OnClickClosePanel();
			OverRideEvents.instance.OnDidntGetMoreMoves();
		};


        if (Common.IsHeartsActive())
        {

            LoseHeartPanel.instance.ShowWitchAction(oncomplete, "Yes", null, true);
        }
        else
        {
            oncomplete();
        }
	}
}
