/*
 * Runs a once-per-day reward in which nine face-down cards each hide a prize and the player picks
 * one. Opening the panel restores the cards and flips them face down in a staggered wave. A click
 * counts only after the last card lands. Every card then flips to reveal its prize, and the picked
 * one zooms to the center, grants its prize and opens the prize panel. All timed steps go through
 * the RunC coroutine, and the collected day is stored in player preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPanel : MenuPanel, IManageStart
{
    /// <summary>
    /// Gates card clicks. It is false during flip animations and after a pick, and true once the
    /// opening wave finishes.
    /// </summary>
    private bool CanClick;



    private bool cached;
    public static DailyRewardPanel instance;

    private bool referance;

    /// <summary>
    /// Start positions per card, filled once. Its keys are also the cards that receive prizes.
    /// </summary>
    private Dictionary<Transform, Vector3> cardsStartPos = new Dictionary<Transform, Vector3>();
    /// <summary>
    /// The prize hidden under each card. It is built once per instance, so reopening the panel
    /// keeps the same layout.
    /// </summary>
    private Dictionary<Transform, SinglePrize> cardsGiftDic = new Dictionary<Transform, SinglePrize>();
    /// <summary>
    /// Never shows in BubbleShooter mode. Otherwise it compares today's day number with the stored
    /// one: stored 41 and today 42 gives true, and a pick stores 42, giving false until the day
    /// number changes. With no stored value, the stored day reads as 0.
    /// </summary>
    public static bool CanShowDailyReward()
    {
        if (ProjectSelector.instance.CurrentGameType == ProjectSelector.GameType.BubbleShooter)
        {
            return false;
        }
        int dayAllTime = AnalyticsHandler.GetDayNumber();
        return dayAllTime != GetLastDayCollected();
    }

    static private int GetLastDayCollected()
    {
        return PlayerPrefs.GetInt("DRLDC");
    }

    static private void SetLastDayCollected()
    {
        PlayerPrefs.SetInt("DRLDC", AnalyticsHandler.GetDayNumber());
    }

    public void DailyRewardButtonOnClick()
    {
        Audio.instance.playSound("Click", .05f);
        Show();
    }

    /// <summary>
    /// The first call caches the nine card positions and deals prizes. Every call puts each card
    /// back at its cached position at unit scale, undoing the move to the center.
    /// </summary>
    private void Reset()
    {
        if (!cached)
        {
            cached = true;

            for (int i = 1; i <= 9; i++)
            {
                Transform card = transform.Find("Card" + i);
                cardsStartPos.Add(card, card.localPosition);
            }

            SetPrizeList();
        }

        for (int i = 1; i <= 9; i++)
        {
            Transform card = transform.Find("Card" + i);
            card.localPosition = cardsStartPos[card];
            card.localScale = Vector3.one;
        }
    }

    void OnEnable()
    {
        CanClick = false;
        Reset();
        for (int i = 1; i <= 9; i++)
        {
            Transform cardT = transform.Find("Card" + i);

            cardT.GetComponent<Button>().onClick.RemoveAllListeners();
            cardT.GetComponent<Button>().onClick.AddListener(() => { OnCardClicked(cardT); });
            // The index is copied so each closure keeps its own card number; the loop variable i
            // is shared by all iterations.
            int index = i;

            //onRun, onStart, onMiddle onEnd, duration, delay
            Action<float> onRun = (f) =>
            {
                cardT.localScale = Vector3.Lerp(new Vector3(-1, 1, 1), new Vector3(1, 1, 1), f);
            };
            Transform giftHolder = cardT.Find("giftHolder");
            Transform prizeImageT = cardT.Find("prizeImage");
            // Both faces start hidden. The gift side appears at the flip's midpoint, when the x
            // scale passes zero and the card is edge-on.
            giftHolder.gameObject.SetActive(false);
            prizeImageT.gameObject.SetActive(false);
            Action onStart = null;
            Action onMiddle = () =>
            {
                giftHolder.gameObject.SetActive(true);
            };
            Action onEnd = () =>
            {
                if (index == 9)
                {
                    CanClick = true;
                }
            };
            float duration = .2f;
            // Delays grow by 0.05 s per card, so card 1 starts at 0.05 s and card 9 at 0.45 s.
            // With 0.2 s each, card 9 ends last at about 0.65 s, which is why its onEnd enables
            // clicks.
            float delay = i * .05f;
            StartCoroutine(RunC(onRun, onStart, onMiddle, onEnd, duration, delay));
        }
    }

    /// <summary>
    /// Takes three prizes from each of three prize groups, indices 0 to 2. It then shuffles them by
    /// drawing a random remaining entry until none are left, so each entry is used once.
    /// </summary>
    private void SetPrizeList()
    {
        List<SinglePrize> notPlayObbjectsBoosters = new List<SinglePrize>();
        notPlayObbjectsBoosters.Add(PrizeManager.GetNonPlayObjectsBoosts()[0]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetPlayObjectsBoosts()[0]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetCoins()[0]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetNonPlayObjectsBoosts()[1]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetPlayObjectsBoosts()[1]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetCoins()[1]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetNonPlayObjectsBoosts()[2]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetPlayObjectsBoosts()[2]);
        notPlayObbjectsBoosters.Add(PrizeManager.GetCoins()[2]);

        List<SinglePrize> randomed = new List<SinglePrize>();

        while (notPlayObbjectsBoosters.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, notPlayObbjectsBoosters.Count);

            randomed.Add(notPlayObbjectsBoosters[randomIndex]);
            notPlayObbjectsBoosters.RemoveAt(randomIndex);
        }

        cardsGiftDic.Clear();
        int count = 0;
        // Pairs each cached card with the next shuffled prize. This relies on exactly nine cached
        // cards to match the nine prizes.
        foreach (Transform card in cardsStartPos.Keys)
        {
            cardsGiftDic.Add(card, randomed[count]);
            count++;
        }
    }

    /// <summary>
    /// Callback from the prize panel's button. It closes that panel, reruns the map positioner's
    /// Start, and hides this panel.
    /// </summary>
    public void OnClickOkPrize()
    {
        PrizePanel.instance.gameObject.SetActive(false);
        Audio.instance.playSound("Click", .05f);
        MapUIPositioner.instance.Start();
        Hide();
    }

    private void OnCardClicked(Transform cardT)
    {
        if (!CanClick)
        {
            return;
        }

        // Cleared first so a second click during the reveal is ignored. The day is stored at pick
        // time, before the prize is granted at the end of the animation.
        CanClick = false;
        Audio.instance.playSound("Click", .05f);
        RevealAllCards(cardT);
        SetLastDayCollected();
    }

    /// <summary>
    /// Flips every card from x scale 1 to -1 with the same stagger as the opening wave, swapping
    /// the gift face for the prize image at the midpoint, and removes click handlers. The chosen
    /// card moves to the center once card 9, the last to finish, is done.
    /// </summary>
    private void RevealAllCards(Transform choosenCard)
    {
        for (int i = 1; i <= 9; i++)
        {
            Transform cardT = transform.Find("Card" + i);

            cardT.GetComponent<Button>().onClick.RemoveAllListeners();

            SinglePrize prize = cardsGiftDic[cardT];
            Image prizeImage = cardT.Find("prizeImage").GetComponent<Image>();
            prizeImage.sprite = prize.BoostSprite;
            int index = i;
            //onRun, onStart, onMiddle onEnd, duration, delay
            Action<float> onRun = (f) =>
            {
                cardT.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(-1, 1, 1), f);
            };
            Action onStart = null;
            Action onMiddle = () =>
            {
                Transform giftHolder = cardT.Find("giftHolder");
                giftHolder.gameObject.SetActive(false);
                prizeImage.gameObject.SetActive(true);
            };
            Action onEnd = () =>
            {
               
                if (index == 9)
                {
                    MoveCardToCenter(choosenCard);
                }
            };
            float duration = .2f;
            float delay = i * .05f;
            StartCoroutine(RunC(onRun, onStart, onMiddle, onEnd, duration, delay));
        }
    }

    private void MoveCardToCenter(Transform card)
    {
        Action<float> onRun = (f) =>
        {
            card.localScale = Vector3.Lerp(new Vector3(-1, 1, 1), new Vector3(-2, 2, 2), f);
            // Lerping from the current position each frame eases in faster than linear. At f 0.5
            // the card covers half of what remains, and f 1 lands it exactly at the center.
            card.localPosition = Vector3.Lerp(card.localPosition,Vector3.zero, f);
        };
        Action onStart = () =>
        {
            // Moved last among its siblings so it draws over the other cards.
            card.SetAsLastSibling();
        };
        Action onMiddle = () =>
        {
        };
        Action onEnd = () =>
        {
            SinglePrize prize = cardsGiftDic[card];

            String prizeName = prize.Name;
            // An active subscription doubles the grant and adds X2 to the shown name.
            bool isX2 = SubscriptionState.Load("subscription1").GetIsActive();
            if (isX2)
            {
                prizeName += " X2";
            }
           prize.giveOneAction(isX2?2:1);
            PrizePanel.instance.SetPrizeData(new String[] {prizeName },
                                             new Sprite[] { prize.BoostSprite },
                                               OnClickOkPrize,  string.Empty);
            NotificationHandler.instance.OnDailyRewardClaimed();
        };
        float duration = .2f;
        float delay = 0;
        StartCoroutine(RunC(onRun, onStart, onMiddle, onEnd, duration, delay));
    }

    /// <summary>
    /// Waits for the delay, then calls onStart. Each frame it calls onRun with progress clamped to
    /// 0 to 1. onMiddle fires once, on the first frame at progress 0.5 or more, and is then
    /// cleared. onEnd runs after the frame that reached 1. With a duration of 0.2, onMiddle fires
    /// about 0.1 s in.
    /// </summary>
    private IEnumerator RunC(Action<float> onRun, Action onStart, Action onMiddle, Action onEnd, float duration, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (onStart != null)
        {
            onStart();
        }
        float startTime = Time.time;
        float normalize = 0;
        while (normalize < 1f)
        {
            normalize = (Time.time - startTime) / duration;
            normalize = normalize > 1f ? 1f : normalize;

            if (normalize >= .5f)
            {
                if (onMiddle != null)
                {
                    onMiddle();
                    onMiddle = null;
                }
            }
            onRun(normalize);

            yield return null;
        }
        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// Registers the static instance and wires the exit button once.
    /// </summary>
    public void ManageStart()
    {
        instance = this;
        SetReferance();
    }
    public int Priority()
    {
        return 1;
    }
    private void SetReferance()
    {
        if (referance)
            return;
        referance = true;

        Transform[] all = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in all)
        {


            if (t.name.Equals("Button - Exit"))
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            if (t.name.Equals("Button - Exit"))
                t.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickClosePanel();
                    RateUsPanel.instance.ShowFinger();
                });

        }
    }
}
