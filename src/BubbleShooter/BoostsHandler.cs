/*
 * Manages the three stored boosts and the two charge-up boost meters in the bottom panel. Stored
 * counts live in PlayerPrefs under keys from OverRideEvents. InitBoostsUI copies them into
 * BoostsCount, and OnBoostClicked, ActivateBoost and OpenBuyBoost spend them or buy more.
 * Separately, matched balls of colors A/B and C/D charge two meters. When a meter is full,
 * clicking its button fires that boost for free and empties the meter; otherwise the click falls
 * through to the stored-boost path. ManagedStart needs the bottom panel, player handler and cannon
 * in place, because it finds UI children and starts the fill coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class BoostsHandler : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the latest instance; the subscriptions and callbacks reach the handler
        /// through it.
        /// </summary>
        public static BoostsHandler instance;

        /// <summary>
        /// Stored counts indexed by boost type minus one: SuperBall 0, Bomb 1, SuperAim 2.
        /// SetBoostsCount refreshes them from PlayerPrefs.
        /// </summary>
        public int[] BoostsCount = new int[3];

        /// <summary>
        /// The currently selected boost; Non means none. ActivateBoostFill refuses to fire while
        /// this holds anything else, and the purchase callback resets it to Non.
        /// </summary>
        public BoostsTypes BoostActive = BoostsTypes.Non;

        /// <summary>
        /// Handed to the bottom panel in ManagedStart, which reads the first three entries.
        /// </summary>
        public Sprite[] BoostsSprites;

        #region Boost cool down
        private Image boostAFill;
        private Image boostAGlow;
        /// <summary>
        /// Left meter charge, counting matches of colors A and B. It is compared with
        /// needToCollectA and set to zero when that boost fires or ResetBoostsEvent is raised.
        /// </summary>
        private float collectedA;
        private Image boostBFill;
        private Image boostBGlow;
        /// <summary>
        /// Right meter charge, counting matches of colors C and D, reset the same way as
        /// collectedA.
        /// </summary>
        private float collectedB;
        private int boostPrice = 12;
        /// <summary>
        /// Matches needed to fill a meter. With 20, each match raises the fill target by 0.05.
        /// </summary>
        private float needToCollectA = 20;
        private float needToCollectB = 20;
        #endregion

        /// <summary>
        /// The numeric value minus one indexes BoostsCount and the bottom panel arrays, and the
        /// value itself goes to GetBoostKey, so the declaration order is load-bearing.
        /// </summary>
        public enum BoostsTypes
        {
            Non,
            SuperBall,
            Bomb,
            SuperAim,
        }

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Subscribes so that a purchase from the store or from the no-moves panel reloads the
        /// counts and labels. IAPMobile.instance and NoMovesPanel.instnace must already be set when
        /// this object is enabled, and again when it is disabled.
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

        public void ManagedStart()
        {
            if(PlayerPrefs.GetInt("blockblastboost")!=1)
            {
                PlayerPrefs.SetInt("blockblastboost", 1);        
            }
            // SetBoostsFillsStart adds event handlers and starts endless coroutines, so
            // ManagedStart is meant to run once; a second call would double them.
            BottomPanel.instance.SetBoostGraphic(BoostsSprites[0],BoostsSprites[1],BoostsSprites[2]);
  
            SetBoostsPositions();
            SetBoostsFillsStart();
            InitBoostsUI();
            SetBoostsOnClick();
        }

        /// <summary>
        /// Entry point for the stored-boost path. It is ignored while the buy panel is open or
        /// animating. The very first click ever only sets the tutorial flag and shows the
        /// instructions, so that click neither spends nor buys anything. SuperAim is also ignored
        /// while PlayerHandler.IsSuperAim is above zero. Otherwise a positive stored count
        /// activates the boost and a zero count opens the purchase panel.
        /// </summary>
        public void OnBoostClicked(BoostsTypes type)
        {
            if (BuyBoostPanel.instance.IsIn || BuyBoostPanel.instance.IsMoving)
                return;

            Audio.instance.playSound("Click", 0.05f);

            int showTut = PlayerPrefs.GetInt("blockblastboostTUT");

            if(showTut==0)
            {
                PlayerPrefs.SetInt("blockblastboostTUT", 1);      
                ShowBoostsInstructions();
            }
            else
            {
                if (type == BoostsTypes.SuperAim)
                {
                    if(PlayerHandler.instance.IsSuperAim>0)
                    {
                        return;
                    }
                }
                // Example: Bomb has value 2, so it reads BoostsCount[1].
                int count = ((int)type) - 1;

                if (BoostsCount[count]>0)
                {
                    ActivateBoost(type);
                }
                else
                {
                    OpenBuyBoost(type);
                   
                }
            }    
        }


        /// <summary>
        /// Selects the boost and tells PlayerHandler what to load: FIREBALL for SuperBall or BOMB
        /// for Bomb. For SuperAim it sets IsSuperAim to 3 instead. It then spends one stored unit.
        /// </summary>
        void ActivateBoost(BoostsTypes type)
        {
            BoostActive = type;
            Audio.instance.playSound("BoostClicked", 0.05f);

            if (PlayerPrefs.GetInt("prsbost") == 0)
            {
                PlayerPrefs.SetInt("prsbost", 1);
            }
            if(BoostActive == BoostsTypes.SuperBall)
            {
                PlayerHandler.instance.OnBoostUseClicked(BallBaseLogic.BallObjectType.FIREBALL);
            }
            if (BoostActive == BoostsTypes.Bomb)
            {
                PlayerHandler.instance.OnBoostUseClicked(BallBaseLogic.BallObjectType.BOMB);
            }
            if (BoostActive == BoostsTypes.SuperAim)
            {
                PlayerHandler.instance.IsSuperAim = 3;
            }

            // OnBoostUsed ends in SetBoostsText, which hides every selection marker.
            // OnBoostSelectedChange must therefore come after it to show the marker for the active
            // boost.
            OnBoostUsed(type);
            OnBoostSelectedChange();

        }

        /// <summary>
        /// Shows the selection marker only at index BoostActive minus one and hides the count label
        /// there. Every other label shows only when its count is positive. With Non (0) no index
        /// matches, so all markers are hidden.
        /// </summary>
        void OnBoostSelectedChange()
        {        
            for (int j=0; j < BottomPanel.instance.BoostsV.Length;j++)
            {
                BottomPanel.instance.BoostsV[j].gameObject.SetActive(((j + 1) == ((int)BoostActive)));
                BottomPanel.instance.BoostsTexts[j].gameObject.SetActive(((j+1) != ((int)BoostActive) && BoostsCount[j]>0));
            }

        }

        /// <summary>
        /// Prices switch to a larger scale when AnalyticsHandler reports IAP active. For example,
        /// SuperBall costs 75 in that case and 12 otherwise. Any other type, Non included, falls
        /// through to 150.
        /// </summary>
        private int GetBoostPrice(BoostsTypes type)
        {
            if (type == BoostsTypes.SuperAim)
            {
                return (AnalyticsHandler.instance.IsIAPActive()?150:18);
            }
            if (type == BoostsTypes.SuperBall)
            {
                return (AnalyticsHandler.instance.IsIAPActive() ? 75 : 12);
            }
            if (type == BoostsTypes.Bomb)
            {
                return (AnalyticsHandler.instance.IsIAPActive() ? 100 :12);
            }
            return 150;
        }

        /// <summary>
        /// Opens the buy panel with the button's current sprite, the enum name as title and the
        /// price. On purchase the callback flags the game-over data, adds 3 to that type's stored
        /// count, reloads the UI and clears BoostActive. The callback does not activate the boost.
        /// </summary>
        void OpenBuyBoost(BoostsTypes type)
        {
            int count = ((int)type) - 1;

            System.Action callbackPurchased = () =>
            {
                GameHandler.instance.gameOverData.boughtBoost=true;

                int countBoost = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey((int)type));

                countBoost += 3;
                PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey((int)type), countBoost);
                InitBoostsUI();

                BoostActive = BoostsTypes.Non;
            };

            int price = GetBoostPrice(type);


            BuyBoostPanel.instance.SetUp(BottomPanel.instance.BoostsButtons[count].image.sprite, type.ToString(), price, callbackPurchased);
            

        }

        /// <summary>
        /// Moves the two meter parents in the bottom panel onto the cannon's LeftBoostPos and
        /// RightBoostPos children. Transform.Find returns null when a name is absent, so all four
        /// objects must exist or the next line throws.
        /// </summary>
        void SetBoostsPositions()
        {          
            Transform left = PlayerHandler.instance.Cannon.transform.Find("LeftBoostPos");
            BottomPanel.instance.transform.Find("boostAparent").position = left.position;

            Transform right = PlayerHandler.instance.Cannon.transform.Find("RightBoostPos");
            BottomPanel.instance.transform.Find("boostBparent").position = right.position;
        }


        /// <summary>
        /// Wires five bottom panel actions in order. SuperBall and Bomb try their charge meter
        /// first and pass OnBoostClicked as the fallback. SuperAim goes straight to the stored
        /// path. The last two are the pause menu and the instructions.
        /// </summary>
        public void SetBoostsOnClick()
        {
            BottomPanel.instance.SetOnClicks(
                ()=> { ActivateBoostFill( BoostsTypes.SuperBall, ()=> { OnBoostClicked(BoostsTypes.SuperBall); }); },
                ()=> { ActivateBoostFill( BoostsTypes.Bomb, ()=> { OnBoostClicked(BoostsTypes.Bomb); }); },
                () => { OnBoostClicked(BoostsTypes.SuperAim); },
                PauseGamePanel.instance.OnClickMenu,
                ShowBoostsInstructions);
        }


        /// <summary>
        /// Loads the counts before the labels because SetBoostsText reads BoostsCount.
        /// </summary>
        public void InitBoostsUI()
        {
            SetBoostsCount();
            SetBoostsText();
        }

        /// <summary>
        /// Index i reads key GetBoostKey(i + 1), matching each boost's enum value.
        /// </summary>
        public void SetBoostsCount()
        {
            BoostsCount[0] = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(1));
            BoostsCount[1] =PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(2));
            BoostsCount[2] = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(3));
        }

        /// <summary>
        /// For each boost, shows the number when it is positive and the plus icon when it is zero
        /// or below. It also hides every selection marker.
        /// </summary>
        public void SetBoostsText()
        {
            for (int i = 0; i < BoostsCount.Length; i++)
            {
                BottomPanel.instance.BoostsTexts[i].text = BoostsCount[i].ToString();
                BottomPanel.instance.BoostsTexts[i].gameObject.SetActive(BoostsCount[i] > 0);
                BottomPanel.instance.BoostsPlus[i].gameObject.SetActive(BoostsCount[i] <= 0);
                BottomPanel.instance.BoostsV[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Spends one unit straight from PlayerPrefs rather than from BoostsCount, so a stored 2
        /// becomes 1. It then reloads the UI and sets useBooster in the game-over data.
        /// </summary>
        private void OnBoostUsed(BoostsTypes type)
        {
            int countBoost = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey((int)type));

            countBoost--;
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey((int)type), countBoost);
            InitBoostsUI();
            GameHandler.instance.gameOverData.useBooster = true;
        }

        /// <summary>
        /// Does nothing while a MenuPanel is open.
        /// </summary>
        public void ShowBoostsInstructions()
        {
            if (MenuPanel.CurrentlyIn != null)
                return;

            Audio.instance.playSound("Click", 0.05f);
            InstructionsPanel.instance.Show();
        }



        #region Boost not timer

        /// <summary>
        /// Finds the fill image and the glow under each meter parent, empties the fills and hides
        /// the glows. It then subscribes to the match and reset events and starts two coroutines
        /// that drive each fill toward collected divided by needed.
        /// </summary>
        void SetBoostsFillsStart()
        {
            boostAFill = BottomPanel.instance.transform.Find("boostAparent").Find("BoostFront").GetComponent<Image>();
            boostAGlow = BottomPanel.instance.transform.Find("boostAparent").Find("BoostEffect").GetComponent<Image>();
            boostAFill.fillAmount = 0;
            boostAGlow.gameObject.SetActive(false);

            boostBFill = BottomPanel.instance.transform.Find("boostBparent").Find("BoostFront").GetComponent<Image>();
            boostBGlow = BottomPanel.instance.transform.Find("boostBparent").Find("BoostEffect").GetComponent<Image>();
            boostBFill.fillAmount = 0;
            boostBGlow.gameObject.SetActive(false);

            GameHandler.instance.OnMatchedBallsNonBoosts += OnMatchedBallsNonBoosts;
            // The reset handler is a lambda, so it cannot be unsubscribed later. It zeros both
            // meters.
            GameHandler.instance.ResetBoostsEvent += () => {
                this.collectedA = 0;
                this.collectedB = 0;
            };

            StartCoroutine(ShowFill(boostAFill, () => { return collectedA / needToCollectA; }));
            StartCoroutine(ShowFill(boostBFill, () => { return collectedB / needToCollectB; }));
        }
        /// <summary>
        /// Charge-meter path for SuperBall and Bomb, and it does nothing while another boost is
        /// selected. If the matching meter is below its target, OnFail runs, which is the
        /// stored-boost click. Otherwise it selects the boost, loads the ball in PlayerHandler and
        /// empties that meter, spending no stored count.
        /// </summary>
        void ActivateBoostFill(BoostsTypes type, Action OnFail)
        {
            if (BoostActive != BoostsTypes.Non)
                return;

            // Any type other than SuperBall or Bomb leaves this false and goes to OnFail.
            bool isFready = false;
            if (type == BoostsTypes.SuperBall) isFready = collectedA >= needToCollectA;
            if (type == BoostsTypes.Bomb) isFready = collectedB >= needToCollectB;


            if (!isFready)
            {
                OnFail();
                return;
            }

            BoostActive = type;
            Audio.instance.playSound("BoostClicked", 0.05f);
            PlayerPrefs.SetInt("prsbost", 1);
            if (BoostActive == BoostsTypes.SuperBall)
            {
                PlayerHandler.instance.OnBoostUseClicked(BallBaseLogic.BallObjectType.FIREBALL);
                collectedA = 0;
            }
            if (BoostActive == BoostsTypes.Bomb)
            {
                PlayerHandler.instance.OnBoostUseClicked(BallBaseLogic.BallObjectType.BOMB);
                collectedB = 0;
            }

        }
        /// <summary>
        /// Colors A and B charge the left meter, C and D the right one, and other colors add
        /// nothing. The glow starts only on the match that lands exactly on the target, 20 with the
        /// defaults, and only if that match charged the same meter. So matches that tick the other
        /// meter cannot start a second glow for a meter already at its target. Matches past the
        /// target raise the count without restarting the glow.
        /// </summary>
        void OnMatchedBallsNonBoosts(BallBaseLogic.BallObjectColor color)
        {
            if (color == BallBaseLogic.BallObjectColor.A) collectedA += 1;
            if (color == BallBaseLogic.BallObjectColor.B) collectedA += 1;
            if (color == BallBaseLogic.BallObjectColor.C) collectedB += 1;
            if (color == BallBaseLogic.BallObjectColor.D) collectedB += 1;


            if (collectedA == needToCollectA)
            {
                if (color == BallBaseLogic.BallObjectColor.A || color == BallBaseLogic.BallObjectColor.B)
                {
                    StartCoroutine(ShowGlowEffect(boostAGlow, () => { return this.collectedA >= needToCollectA; }));
                }
            }

            if (collectedB == needToCollectB)
            {
                if (color == BallBaseLogic.BallObjectColor.C || color == BallBaseLogic.BallObjectColor.D)
                {
                    StartCoroutine(ShowGlowEffect(boostBGlow, () => { return this.collectedB >= needToCollectB; }));
                }
            }
        }

        /// <summary>
        /// Runs forever. Each frame it moves fillAmount 0.03 toward the current ratio and stops
        /// moving once within 0.03. Example: a target of 10/20 = 0.5 from 0 takes 16 frames and
        /// rests at about 0.48.
        /// </summary>
        IEnumerator ShowFill(Image fill, Func<float> GetFillPrecent)
        {
            float fillDelta = 0.03f;
            while (true)
            {
                float fillPrecent = GetFillPrecent();
                float delta = fillPrecent > fill.fillAmount ? fillDelta : -fillDelta;
                if (Mathf.Abs(fillPrecent - fill.fillAmount) > fillDelta)
                {
                    fill.fillAmount += delta;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Fades the glow in over 0.5 seconds. While IsReady holds, it pulses the scale between the
        /// start size and 1.2 times that size, one second each way. Once the meter is spent, it
        /// fades and shrinks back over 0.2 seconds and hides the glow. Every loop rechecks IsReady,
        /// so a reset mid-animation jumps straight to the fade-out.
        /// </summary>
        IEnumerator ShowGlowEffect(Image glow, Func<bool> IsReady)
        {
            Audio.instance.playSound("BoostReady", 0.05f);
            glow.gameObject.SetActive(true);
            // Captured before any change, so the fade-out returns to the original color and scale.
            Color startColor = glow.color;
            Color alpha = startColor;
            alpha.a = 0;
            Vector3 scaleStart = glow.transform.localScale;
            Vector3 scaleTarget = scaleStart * 1.2f;

            float startTime = Time.time;
            float normalizeTime = 0;

            while (normalizeTime < 1 && IsReady())
            {
                normalizeTime = (Time.time - startTime) / 0.5f;
                if (normalizeTime > 1) normalizeTime = 1;

                glow.color = Color.Lerp(alpha, startColor, normalizeTime);

                yield return null;
            }

            while (IsReady())
            {
                startTime = Time.time;
                normalizeTime = 0;
                while (normalizeTime < 1 && IsReady())
                {
                    normalizeTime = (Time.time - startTime) / 1f;
                    if (normalizeTime > 1) normalizeTime = 1;

                    glow.transform.localScale = Vector3.Lerp(scaleStart, scaleTarget, normalizeTime);

                    yield return null;
                }
                startTime = Time.time;
                normalizeTime = 0;
                while (normalizeTime < 1 && IsReady())
                {
                    normalizeTime = (Time.time - startTime) / 1f;
                    if (normalizeTime > 1) normalizeTime = 1;

                    glow.transform.localScale = Vector3.Lerp(scaleTarget, scaleStart, normalizeTime);

                    yield return null;
                }
            }

            startTime = Time.time;
            normalizeTime = 0;
            // Shrinks from wherever the pulse stopped rather than from the full 1.2 size.
            scaleTarget = glow.transform.localScale;
            while (normalizeTime < 1 && !IsReady())
            {
                normalizeTime = (Time.time - startTime) / 0.2f;
                if (normalizeTime > 1) normalizeTime = 1;

                glow.color = Color.Lerp(startColor, alpha, normalizeTime);

                glow.transform.localScale = Vector3.Lerp(scaleTarget, scaleStart, normalizeTime);

                yield return null;
            }

            // Leaves the glow active if the meter became ready again during the fade-out.
            if (!IsReady()) glow.gameObject.SetActive(false);
        }
        #endregion

    }
}
