/*
 * Runs the chest button on the level map. Every 2 or 3 seconds (integer Random.Range) it plays the
 * child chest's idle animation if a prize can be collected and nothing is animating. A click
 * passes the prize and chest to ChestCollectPanel. OnGivePrizeFinish, set as the chest's OnFinish
 * callback, records progress and restores the bottom text.
 */
using UnityEngine;

public class LevelChestButtonAnim : MonoBehaviour
{
    public static LevelChestButtonAnim instance;
    public Transform bottomText;
    ChestItemAnim item;
    bool isAnimating;
    private float lastanimTime;
    private void Awake()
    {
        instance = this;
        item = GetComponentInChildren<ChestItemAnim>();
        lastanimTime = Time.time + Random.Range(2, 4);
    }
    private void Update()
    {
        if (Time.time > lastanimTime)
        {
            lastanimTime = Time.time + Random.Range(2, 4);
            if (!isAnimating && EventChestLevels.CanBeCollected())
            {
                item.PlayIdleAnim();
            }
        }
    }
    public void OnClick()
    {
        // Ignored while a prize animation runs or queued game actions remain.
        if (isAnimating || GameActionManager.actions.Count > 0) return;

        item.OnFinish = OnGivePrizeFinish;
        var p = EventChestLevels.GetCollectPrize();
        if (p == null)
            return;
        isAnimating = true;
        Audio.instance.playSound("Click", 0.05f);
        ChestCollectPanel.instance.SetPrizeData(p, item);
        bottomText.gameObject.SetActive(false);
    }
    void OnGivePrizeFinish()
    {
        EventChestLevels.AddCollectedProgress();
        bottomText.gameObject.SetActive(true);
        bottomText.SetAsLastSibling();
        isAnimating = false;
    }
}
