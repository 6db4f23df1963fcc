/*
 * Decides which map-screen buttons are shown, then stacks them into vertical columns at the four
 * screen corners. Start toggles visibility in PreSetPosition first and then runs SetPosition once
 * per corner, so hidden buttons take no room and each column closes up. Top columns grow downward
 * from their anchor, and bottom columns grow upward.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUIPositioner : MonoBehaviour
{
    [HideInInspector]
    public static MapUIPositioner instance;

    [Header("Anchors")]
    public RectTransform TopLeftAnchor;
    public RectTransform TopRightAnchor;
    public RectTransform BottomLeftAnchor;
    public RectTransform BottomRightAnchor;

    [Header("Sides")]
    public RectTransform[] TopLeftSideRects;
    public RectTransform[] TopRightSideRects;
    public RectTransform[] BottomLeftSideRects;
    public RectTransform[] BottomRightSideRects;

    /// <summary>
    /// Spacing added after each visible rect, in the local units of the anchor's parent.
    /// </summary>
    private const float GAP = 10;

    public GameObject SpecialOffer;

    public GameObject MapRateUsButton;
    public GameObject HeartsBar;
    public GameObject BonusLevelsEventButton;

    [Header("Top Right")]
    public GameObject DailyPrizeButton;

    public GameObject CompleteLevelsEventButton;
    public GameObject CollectStarsEventButton;
    public GameObject CollectItemsEventButton;

    public GameObject StartWithBoostEventButton;

    private void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        // Must run before the stacking calls, because SetPosition reads activeInHierarchy to
        // decide which rects take up space.
        PreSetPosition();
        SetPosition(TopLeftAnchor, TopLeftSideRects, false);
        SetPosition(TopRightAnchor, TopRightSideRects, false);
        SetPosition(BottomLeftAnchor, BottomLeftSideRects, true);
        SetPosition(BottomRightAnchor, BottomRightSideRects, true);
    }

    void PreSetPosition()
    {
        if (this == null)
        { return; }

        if (MapRateUsButton != null)
        {
            MapRateUsButton.SetActive(PlayerPrefs.GetInt("lstgmwn") == 1 && RateUsPanel.RateUsLevelReached() && false);
        }
        if (SpecialOffer != null)
        {
            SpecialOffer.SetActive(OverRideEvents.instance.SpecialOfferActive() && AnalyticsHandler.instance.CanShowSpecialOffer());
        }
        if (BonusLevelsEventButton != null)
        {
            BonusLevelsEventButton.SetActive(BonusEventHandler.CanShowEventButton());
        }
        if (DailyPrizeButton != null)
        {
            // Needs both an available daily reward and a stored normal-mode value above 6.
            DailyPrizeButton.SetActive(DailyRewardPanel.CanShowDailyReward() && PlayerPrefs.GetInt("mlc" + Common.GetSpecificGameModePrefix(Common.EGAME_MODE.NORMAL)) > 6);
        }
        CompleteLevelsEventButton.SetActive(!EventCompleteLevels.GetDidWinAndCollectReward());
        CollectStarsEventButton.SetActive(!EventCollectStars.GetDidWinAndCollectReward());
        CollectItemsEventButton.SetActive(!EventCollectItems.GetDidWinAndCollectReward());
    }

    /// <summary>
    /// Keeps a running edge in tempHeight, starting at the anchor's local y. Each visible rect is
    /// centred half its scaled height past the edge, then the edge moves the other half plus GAP.
    /// For example, with add false, an anchor at y 0 and heights 100 then 40, the first centre is
    /// -50, the edge becomes -110, and the second centre is -130. The anchor needs a parent.
    /// </summary>
    private void SetPosition(RectTransform anchor, RectTransform[] array, bool add)
    {
        if (this == null || anchor == null)
        {
            return;
        }
        float tempHeight = anchor.localPosition.y;

        for (int i = 0; i < array.Length; i++)
        {
            if (!array[i].gameObject.activeInHierarchy)
            { continue; }
            float height = array[i].sizeDelta.y * array[i].localScale.y;
            tempHeight += height * (add ? 0.5f : -0.5f);
            // Converts the point from the parent's local space to world space, which is what
            // position expects, keeping x aligned with the anchor.
            array[i].position = anchor.parent.TransformPoint(new Vector3(anchor.localPosition.x, tempHeight, 0));
            tempHeight += height * (add ? 0.5f : -0.5f);

            tempHeight += add ? GAP : -GAP;
        }
    }
}
