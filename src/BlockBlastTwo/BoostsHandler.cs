/*
 * Lets the player pick and spend three boosts (wand, hammer, brush) whose counts live in
 * PlayerPrefs under each type's name. Create takes the button, label and mark objects BottomPanel
 * collected, loads counts and wires clicks; a click toggles the boost's selection, opens the buy
 * panel when none are left, or shows instructions on the very first click. UseBoost takes a tile,
 * plays the boost's animation and after a fixed 0.8 s runs a stored callback that changes the
 * board, spends one boost and clears the selection. Purchases add 3 to the stored count, and IAP
 * and no-moves panel events also refresh the UI.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
namespace BlockBlastTwo
{
    public class BoostsHandler : MonoBehaviour
    {
        public static BoostsHandler instance;
        /// <summary>
        /// Non is 0, so the other types map to array slots by subtracting 1: Wand 0, Hammer 1,
        /// Brush 2.
        /// </summary>
        public enum BoostsTypes
        {
            Non,Wand,Hammer,Brush
        }
      
        /// <summary>
        /// Cached copy of the stored counts; spending and buying write PlayerPrefs first and then
        /// reload this.
        /// </summary>
        public int[] BoostsCount = new int[3];

        public Button[] BoostsButtons;
        public Text[] BoostsTexts;
        public GameObject[] BoostsPlus;
        public GameObject[] BoostsV;

        public Sprite[] BoostsSprites;
        public BoostsTypes BoostActive;

        public Animator BoostAnimator;

        /// <summary>
        /// Board change to run when the boost animation ends; set by UseBoost, run and cleared by
        /// AnimFinish.
        /// </summary>
        System.Action OnBoostFinish;

        /// <summary>
        /// True from UseBoost until AnimFinish, blocking clicks and a second use meanwhile.
        /// </summary>
        bool boostRunnig;

        /// <summary>
        /// Prices switch on IsIAPActive; a type without its own case, such as Non, costs 150.
        /// </summary>
        int GetBoostPrice(BoostsTypes type)
        {
          
            if (type == BoostsTypes.Brush)
            {
                return AnalyticsHandler.instance.IsIAPActive()?150:18;
            }
            if (type == BoostsTypes.Wand)
            {
                return AnalyticsHandler.instance.IsIAPActive() ? 75 : 12;
            }
            if (type == BoostsTypes.Hammer)
            {
                return AnalyticsHandler.instance.IsIAPActive() ? 100 : 12;
            }
            return 150;
        }
        private void Awake()
        {
            instance = this;
        }
        /// <summary>
        /// The handlers are removed on disable, so a disabled handler no longer refreshes the UI on
        /// purchases.
        /// </summary>
        private void OnEnable()
        {
            IAPMobile.instance.OnPurchaseInvoked += InitBoostsUI;
            NoMovesPanel.instnace.OnBoostBought += InitBoostsUI;

        }
        private void OnDisable()
        {
            IAPMobile.instance.OnPurchaseInvoked -= InitBoostsUI;
            NoMovesPanel.instnace.OnBoostBought -= InitBoostsUI;
        }
        /// <summary>
        /// Must run after BottomPanel.Activate has filled its arrays, since the references are
        /// copied here, not looked up later.
        /// </summary>
        public void Create()
        {

            BoostsButtons = BottomPanel.instance.BoostsButtons;
            BoostsTexts = BottomPanel.instance.BoostsTexts;
            BoostsPlus = BottomPanel.instance.BoostsPlus;
            BoostsV = BottomPanel.instance.BoostsV;
            if (PlayerPrefs.GetInt("blockblastboost") != 1)
            {
                PlayerPrefs.SetInt("blockblastboost", 1);
            }
            BottomPanel.instance.SetBoostGraphic(BoostsSprites[0], BoostsSprites[1], BoostsSprites[2]);
            InitBoostsUI();
            SetBoostsOnClick();
        }
        public void OnBoostClicked(BoostsTypes type)
        {
          // Ignored while the buy panel is showing or sliding, or while a boost animation is
          // pending.
          if (BuyBoostPanel.instance.IsIn || BuyBoostPanel.instance.IsMoving || boostRunnig)
            {
                return;
            }
            Audio.instance.playSound("Click", 0.05f);
            int tutorialWatched = PlayerPrefs.GetInt("blockblastboostTUT");
            // The first click on any boost only shows instructions and records that they were
            // seen; using a boost needs another click.
            if (tutorialWatched == 0)
            {
                PlayerPrefs.SetInt("blockblastboostTUT", 1);
                ShowBoostsInstructions();
                return;
            }
            int boostIndex = (int)type - 1;
            if (BoostsCount[boostIndex] > 0)
            {
             ActivateBoost(type);
            }
            else
            {
                OpenBuyBoost(type);
            }
        }
        /// <summary>
        /// Clicking the selected boost again clears the selection; clicking another switches to it.
        /// </summary>
        void ActivateBoost(BoostsTypes type)
        {
            if (BoostActive != type)
            {
                BoostActive = type;
            }
            else
            {
                BoostActive = BoostsTypes.Non;
            }
            OnBoostSelectedChange();
        }
        void OnBoostSelectedChange()
        {
            for (int i = 0; i < BoostsV.Length; i++)
            {
                BoostsV[i].gameObject.SetActive(i + 1 == (int)BoostActive);
                // The count label hides on the selected button, where the check mark shows, and on
                // any button whose count is zero.
                BoostsTexts[i].gameObject.SetActive(i + 1 != (int)BoostActive&& BoostsCount[i]>0);
               
            }
        }
        void OpenBuyBoost(BoostsTypes type)
        {
            int boostIndex = (int)type - 1;
            // Runs after a successful buy: adds 3 to the stored count, reloads the UI and leaves
            // no boost selected, since ActivateBoost with Non ends at Non from either branch.
            System.Action OnCompleteBuy = () =>
           {
               int boostCount = PlayerPrefs.GetInt(type.ToString());
               boostCount += 3;
               PlayerPrefs.SetInt(type.ToString(), boostCount);
               InitBoostsUI();
               ActivateBoost(BoostsTypes.Non);
               GameHandler.instance.gameOverData.boughtBoost = true;
               ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_GAIN, 3);

           };
            int price = GetBoostPrice(type);
            BuyBoostPanel.instance.ShowAfterClose = null;
            BuyBoostPanel.instance.SetUp(BoostsButtons[boostIndex].image.sprite, type.ToString(), price, OnCompleteBuy);
        }
        public void SetBoostsOnClick()
        {
            // Button order Wand, Hammer, Brush matches the array slots, and clicks go through
            // OnBoostClicked so its guards apply.
            BottomPanel.instance.SetOnClicks(()=> {OnBoostClicked(BoostsTypes.Wand); }, () => { OnBoostClicked(BoostsTypes.Hammer); }, () => { OnBoostClicked(BoostsTypes.Brush); }, GameHandler.instance.OnClickPause, ShowBoostsInstructions);
        }
        public void InitBoostsUI()
        {
            SetBoostsCount();
            SetBoostsText();
        }
        public void SetBoostsCount()
        {
            BoostsCount[0] = PlayerPrefs.GetInt(BoostsTypes.Wand.ToString());
            BoostsCount[1] = PlayerPrefs.GetInt(BoostsTypes.Hammer.ToString());
            BoostsCount[2] = PlayerPrefs.GetInt(BoostsTypes.Brush.ToString());
        }
        /// <summary>
        /// Hides every check mark and shows the plus icon instead of a count when a boost has none
        /// left; a count of 0 gives plus on, label off.
        /// </summary>
        public void SetBoostsText()
        {
            for (int i = 0; i < BoostsCount.Length; i++)
            {
                BoostsTexts[i].text = (BoostsCount[i]).ToString();
                BoostsTexts[i].gameObject.SetActive(BoostsCount[i] > 0);
                BoostsPlus[i].gameObject.SetActive(BoostsCount[i]<=0);
                BoostsV[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Reads, lowers and writes back the stored value, so PlayerPrefs, not the cached array,
        /// holds the real count.
        /// </summary>
        void OnBoostUsed(BoostsTypes type)
        {
            int boostCount = PlayerPrefs.GetInt(type.ToString());
            boostCount--;
            PlayerPrefs.SetInt(type.ToString(), boostCount);
            InitBoostsUI();
            ServerEventsAnalytics.SendEvent(ServerEventsAnalytics.EVENT_ID.BOOSTER_USE, 1);
        }
        public void UseBoost(Tile tile)
        {
            if (boostRunnig == true)
            {
                return;
            }
            boostRunnig = true;

            BoostAnimator.transform.position = tile.transform.position;
            string animName = "brushAnim";
            // Type captured now so the callback spends the boost that was animated; animName
            // defaults to brush and each matching branch replaces it.
            var current = BoostActive;
            if (BoostActive == BoostsTypes.Brush)
            {
                animName = "brushAnim";
                // Tiles at distance 1 around the target are captured now. On finish every normal
                // cube among them is replaced by a new normal cube of one random existing colour;
                // other objects and empty tiles are skipped.
                var tiles = Board.instance.GetAroundTiles(tile, 1);
                OnBoostFinish = () =>
                {
                
                    PlayObjectBaseLogic.PlayObjectColor color = GameHandler.instance.GetRandomColorExsiting();
                    for (int i = 0; i < tiles.Count; i++)
                    {

                        var currentPoint = tiles[i].GetMainObject();
                        if (currentPoint == null)
                        {
                            continue;
                        }
                        if (currentPoint.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                        {
                            currentPoint.DestroySelfDisableEffect(true, true);
                            currentPoint = Board.instance.CommonCreateNewPlayObject(tiles[i], PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE, color, false, true, 0, false);
                            currentPoint.OnShowCreationEffect(new CounterByReferance());
                        }
                    }
                    GameHandler.instance.CanClick = true;
                    OnBoostUsed(current);
                    BoostActive = BoostsTypes.Non;
                    GameHandler.instance.RefreshCubesSignes();
                };
            }
            if(BoostActive == BoostsTypes.Hammer)
            {
                animName = "hammerAnim";
                var tiles = Board.instance.GetAroundTiles(tile, 1);
                // With five or more tiles the fifth and first swap places, and StartLogic gets the
                // list in that order.
                if (tiles.Count > 4)
                {
                    var tempA = tiles[4];
                    var tempB = tiles[0];
                    tiles[4] = tempB;
                    tiles[0] = tempA;
                }
                OnBoostFinish = () =>
                {
                    GameObject effect= ReferanceHandler.Get(ReferanceHandler.instance.expSmall);
                    effect.transform.position = tile.GetPosition();
                    effect.SetActive(true);
                    Audio.instance.playSound("BlockBlast-Bomb", 0.05f);
                    GameHandler.instance.StartLogic(tiles, true);
                    OnBoostUsed(current);
                    BoostActive = BoostsTypes.Non;
                };
            }
            if (BoostActive == BoostsTypes.Wand)
            {
                animName = "wandAnim";
                // The wand passes only the clicked tile to StartLogic.
                var tiles = new List<Tile> { tile };
                OnBoostFinish = () =>
                {
                    GameHandler.instance.StartLogic(tiles, true);
                    OnBoostUsed(current);
                    BoostActive = BoostsTypes.Non;
                };
            }
         
            BoostAnimator.Play(animName);
            // The callback runs after a fixed 0.8 s, not when the animation clip itself ends.
            StartCoroutine(Invokee());
        }
        IEnumerator Invokee()
        {
            yield return new WaitForSeconds(0.8f);
            AnimFinish();
        }
        /// <summary>
        /// Runs the stored callback once and releases the lock; a second call finds no callback and
        /// only clears the flag again.
        /// </summary>
        public void AnimFinish()
        {

            if (OnBoostFinish != null)
            {
                OnBoostFinish();
            }
            OnBoostFinish = null;
            boostRunnig = false;
        }
    
        public void ShowBoostsInstructions()
        {
            // Skipped while any menu panel is open.
            if(MenuPanel.CurrentlyIn!=null)
            {
                return;
            }
            Audio.instance.playSound("Click", 0.05f);
            InstructionsPanel.instance.Show();
        }

        
    }
}
