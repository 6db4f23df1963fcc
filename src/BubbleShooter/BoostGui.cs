/*
 * Drives one boost button. It shows how many of its boost the player owns, spends one on click or
 * opens the purchase flow when none are owned, and animates a fill bar and a pulsing ready
 * highlight. Owned counts live in PlayerPrefs under a key that OverRideEvents builds from the
 * integer GetBoostID gives for the button's boostType. BuyBoost, BoostOnClick and
 * UpdateNumberState all read or write that same key. Start caches the highlight's resting color
 * and scale, subscribes to GameHandler events and draws the initial state. Fill animations are
 * coroutines that give way to newer ones through a call counter, while the highlight coroutine
 * keeps running as long as IsReady stays true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace BubbleShooter
{
    public class BoostGui : MonoBehaviour
    {
        public string BoostName;
        public const int BoostPrice = 9;
        public BallBaseLogic.BallObjectType boostType;

        /// <summary>
        /// Set in Awake from boostType: 15 for FIREBALL and BOMB, 20 for ROCKETS, 25 for
        /// MULTI_COLOR_BOMB, and left at 0 for any other type.
        /// </summary>
        float maxRequire;
        float currentCount;

        public Image Fill = null;
        public Image Effect = null;
        public GameObject Plus = null;
        /// <summary>
        /// Set by OnReady and cleared when a boost is spent; ShowEffect pulses while it is true and
        /// fades out once it turns false.
        /// </summary>
        bool IsReady = false;
        /// <summary>
        /// Resting color and scale of Effect, captured in Start; ShowEffect fades in toward these
        /// and shrinks back to them.
        /// </summary>
        Color effectColor;
        Vector3 scaleSource;

        /// <summary>
        /// Generation number for fill animations: each RefreshFill bumps it and hands the new value
        /// to ShowFill, which stops once the two differ, so only the latest call moves
        /// Fill.fillAmount.
        /// </summary>
        int fillCallsCount = 0;

        [SerializeField]
        public GameObject Finger;

        Text boostAmountText;
        GameObject blackA;
        GameObject blackB;
        GameObject plus;

        void Awake()
        {
            if (boostType == BallBaseLogic.BallObjectType.FIREBALL)
            {
                maxRequire = 15f;
            }
            if (boostType == BallBaseLogic.BallObjectType.BOMB)
            {
                maxRequire = 15f;
            }
            if (boostType == BallBaseLogic.BallObjectType.ROCKETS)
            {
                maxRequire = 20f;
            }
            if (boostType == BallBaseLogic.BallObjectType.MULTI_COLOR_BOMB)
            {
                maxRequire = 25f;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Must run before any OnReady call, because ShowEffect lerps toward these cached
            // values.
            effectColor = Effect.color;
            scaleSource = Effect.transform.localScale;
            GameHandler.instance.OnMatchedBallsNonBoosts += OnMatchedBallsNonBoosts;
            GameHandler.instance.ResetBoostsEvent += ResetBoostProgress;
            // Animates from whatever Fill shows now up to full over one second.
            RefreshFill(1f);
            UpdateNumberState();
        }

        public void UpdateNumberState()
        {
            // Child lookups happen once, on the first call, so this also works when called before
            // Start; the named children must exist under this object.
            if (boostAmountText == null)
            {
                boostAmountText = transform.Find("Text-Amount").GetComponent<Text>();
                blackA = transform.Find("BoostBlackBack").gameObject;
                blackB = transform.Find("BoostBlack").gameObject;
                plus = transform.Find("BoostPlus").gameObject;
            }

            var boostID = GetBoostID(boostType);

            // PlayerPrefs.GetInt gives 0 for a key never written, so a boost that was never bought
            // shows as empty.
            var count = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(boostID));

            boostAmountText.text = count.ToString();
            // With a count of 3, the number and both dark backgrounds show and the plus hides;
            // with 0, only the plus shows.
            boostAmountText.gameObject.SetActive(count > 0);

            blackA.SetActive(count > 0);
            blackB.SetActive(count > 0);

            plus.SetActive(count <= 0);
        }

        /// <summary>
        /// Only one of these checks can match; any type other than the four boosts gives 0.
        /// </summary>
        public static int GetBoostID(BallBaseLogic.BallObjectType boostType)
        {
            int boostID = 0;
            if (boostType == BallBaseLogic.BallObjectType.FIREBALL)
            {
                boostID = 1;
            }
            if (boostType == BallBaseLogic.BallObjectType.BOMB)
            {
                boostID = 2;
            }
            if (boostType == BallBaseLogic.BallObjectType.ROCKETS)
            {
                boostID = 3;
            }
            if (boostType == BallBaseLogic.BallObjectType.MULTI_COLOR_BOMB)
            {
                boostID = 4;
            }
            return boostID;
        }

        /// <summary>
        /// Takes the numeric boost ID from GetBoostID, not the type, and adds exactly one to the
        /// stored count.
        /// </summary>
        public static void BuyBoost(int index)
        {
            var count = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(index));
            count++;
            PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey(index), count);
        }

        void ResetBoostProgress()
        {
        }

        void OnMatchedBallsNonBoosts(BallBaseLogic.BallObjectColor color)
        {
        }

        public void BoostOnClick()
        {
            // Clicks do nothing while a boost is already active or input is blocked.
            if (PlayerHandler.instance.IsBoostActive || InputHandler.instance.CantClick()) { return; }
            var count = PlayerPrefs.GetInt(OverRideEvents.instance.GetBoostKey(GetBoostID(boostType)));

            if (count > 0)
            {
                Audio.instance.playSound("BoostClicked", 0.05f);
                PlayerHandler.instance.OnBoostUseClicked(boostType);
                ResetBoostProgress();

                // One-time flag recording that a boost has been used; OnReady reads it to decide
                // whether to show the Finger hint.
                if (PlayerPrefs.GetInt("prsbost") == 0)
                {
                    PlayerPrefs.SetInt("prsbost", 1);
                }
                // Writes the lowered count back and refreshes the display; clearing IsReady lets a
                // running ShowEffect move into its fade-out.
                count--;
                PlayerPrefs.SetInt(OverRideEvents.instance.GetBoostKey(GetBoostID(boostType)), count);
                UpdateNumberState();
                IsReady = false;
            }
            else
            {
                // With no boosts owned, the purchase screen opens through GameGui, except while
                // MenuPanel.CurrentlyIn is set.
                if (MenuPanel.CurrentlyIn)
                {
                    return;
                }
                GameGui.instance.OnBuyBoost(this);
            }
        }

        void RefreshFill(float precent)
        {
            // Prefix increment, so the coroutine receives the new generation and any older
            // ShowFill stops on its next frame.
            StartCoroutine(ShowFill(precent, ++fillCallsCount));
        }

        public void OnReady()
        {
            // Set before starting ShowEffect; with it false, the coroutine would skip its fade-in
            // and pulse and go straight to fading out.
            IsReady = true;
            StartCoroutine(ShowEffect());
            RefreshFill(1f);
            Audio.instance.playSound("BoostReady", 0.05f);
            if (PlayerPrefs.GetInt("prsbost") == 0)
            {
                Finger.SetActive(true);
            }
        }

        IEnumerator ShowFill(float precent, int currentFillCallsCount)
        {
            // Linear over one second from the current amount: going from 0.4 to 1, the fill reads
            // 0.7 at half a second.
            float startPrecent = Fill.fillAmount;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1f && fillCallsCount == currentFillCallsCount)
            {
                normalizeTime = (Time.time - startTime) / 1f;
                normalizeTime = normalizeTime > 1f ? 1f : normalizeTime;
                Fill.fillAmount = startPrecent + (precent - startPrecent) * normalizeTime;
                yield return null;
            }
        }

        /// <summary>
        /// Runs in phases: a 0.5 second fade-in, then a pulse between the resting scale and 1.1
        /// times it, one second each way, until IsReady clears. It then does a 0.2 second fade and
        /// shrink from wherever the pulse stopped.
        /// </summary>
        IEnumerator ShowEffect()
        {
            Effect.gameObject.SetActive(true);

            Color alpha = effectColor;
            alpha.a = 0f;

            Vector3 scaleTarget = scaleSource * 1.1f;

            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1f && IsReady)
            {
                normalizeTime = (Time.time - startTime) / 0.5f;
                normalizeTime = normalizeTime > 1f ? 1f : normalizeTime;
                Effect.color = Color.Lerp(alpha, effectColor, normalizeTime);
                yield return null;
            }

            while (IsReady)
            {
                startTime = Time.time;
                normalizeTime = 0;
                while (normalizeTime < 1f && IsReady)
                {
                    normalizeTime = (Time.time - startTime) / 1f;
                    normalizeTime = normalizeTime > 1f ? 1f : normalizeTime;
                    Effect.transform.localScale = Vector3.Lerp(scaleSource, scaleTarget, normalizeTime);
                    yield return null;
                }

                startTime = Time.time;
                normalizeTime = 0;
                while (normalizeTime < 1f && IsReady)
                {
                    normalizeTime = (Time.time - startTime) / 1f;
                    normalizeTime = normalizeTime > 1f ? 1f : normalizeTime;
                    Effect.transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, normalizeTime);
                    yield return null;
                }
            }

            startTime = Time.time;
            normalizeTime = 0;
            // The shrink starts from the scale the pulse had reached, so there is no jump when
            // IsReady clears mid-pulse.
            scaleTarget = Effect.transform.localScale;
            while (normalizeTime < 1f && !IsReady)
            {
                normalizeTime = (Time.time - startTime) / 0.2f;
                normalizeTime = normalizeTime > 1f ? 1f : normalizeTime;
                Effect.color = Color.Lerp(effectColor, alpha, normalizeTime);
                Effect.transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, normalizeTime);
                yield return null;
            }

            // If OnReady set IsReady again during the fade-out, the highlight stays active for the
            // new run.
            if (!IsReady)
            {
                Effect.gameObject.SetActive(false);
            }
        }

    }
}
