/*
 * Shows one level button on an event map: its number, how many stars it earned, and a pulsing
 * marker on the next playable level. The owning manager passes callbacks to SetLevel that decide
 * from a level number whether it is completed or next and how many stars it has. A null
 * IsLowerOrMaxLevel makes every button interactable. A click hands this button to StartGamePanel
 * unless a menu panel is open or the map is being dragged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventLevelButton : MonoBehaviour
{
    [HideInInspector]
    public int LevelId;
    [HideInInspector]
    public int FileLevelId;
    public Text LevelNumber;
    public Button ButtonImage;
    public Image[] Stars;
    public Color UnusedStar;
    [HideInInspector]
    public int StarsCount;
    public Image ImageIndication;

    /// <summary>
    /// Stored from SetLevel and may be null, as EventHillManager passes it.
    /// </summary>
    public System.Func<string> GetLevelJson;

    private void OnEnable()
    {
        // The marker coroutine restarts each time the object is enabled, since Unity stops
        // coroutines when an object is disabled.
        if (ImageIndication != null)
            StartCoroutine(MoveIndication());
    }
    public void SetLevel(int levelId, int fileLevelId, System.Func<int, bool> IsMaxLevel, System.Func<int, bool> IsLowerOrMaxLevel, System.Func<int, int> GetStarsCount, System.Func<string> getLevelJson)
    {
        GetLevelJson = getLevelJson;
        LevelId = levelId;
        FileLevelId = fileLevelId;
        LevelNumber.text = levelId.ToString();
        int a =Mathf.CeilToInt( (float) (levelId / 10)) % (ReferanceHandler.instance.Balls.Length - 2);
            
        a = a < 0 ? 0 : a+1;
        // A null IsLowerOrMaxLevel makes the button interactable. When it returns false,
        // IsMaxLevel is called and must not be null.
        ButtonImage.interactable = (IsLowerOrMaxLevel == null || IsLowerOrMaxLevel(levelId) || IsMaxLevel(levelId));
        if (ImageIndication != null)
            ImageIndication.gameObject.SetActive(IsMaxLevel != null && IsMaxLevel(levelId));
        SetStarsCount(IsLowerOrMaxLevel, GetStarsCount);
    }

    void SetStarsCount(System.Func<int, bool> IsLowerOrMaxLevel, System.Func<int, int> GetStarsCount)
    {
        StarsCount = 0;
        // Stars are read only for completed levels; the next and locked levels show none.
        if (IsLowerOrMaxLevel == null || IsLowerOrMaxLevel(LevelId))
        {
            StarsCount = GetStarsCount(LevelId);
        }

        // All star images are shown, with the first StarsCount white and the rest tinted; for
        // example, 2 stars gives white, white, UnusedStar.
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(true);
            if (i < StarsCount)
                Stars[i].color = Color.white;
            else
                Stars[i].color = UnusedStar;
        }
    }

    public void OnLevelClick()
    {
        // Clicks are ignored while a MenuPanel is open or the map is being dragged, so releasing a
        // drag does not start a level.
        if (MenuPanel.CurrentlyIn != null || (ScrollOneMap.instance != null && ScrollOneMap.instance.IsDragging))
            return;
        Audio.instance.playSound("Click", 0.05f);
        StartGamePanel.instance.SetAsEventLevel(this);
    }

    IEnumerator MoveIndication()
    {
        Vector3 startScale = Vector3.one;
        Vector3 endScale = Vector3.one * 2f;
        float startTime = Time.time;
        float normalize = 0;
        float speed = 1;
        var color = ImageIndication.color;
        color.a = 1;
        var alpha = color;
        alpha.a = 0;
        // Repeats forever; each 1-second cycle scales the marker from 1 to 2.
        while (true)
        {
            normalize = 0;
            startTime = Time.time;
            ImageIndication.color = color;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1 ? 1 : normalize;
                ImageIndication.transform.localScale = Vector3.Lerp(startScale, endScale, normalize);
                if (normalize > 0.5f)
                {
                    // The factor (n - 0.8) * 5 is negative below 0.8, and Color.Lerp clamps it to
                    // 0, so the marker stays opaque until 0.8 and then fades out by 1. At 0.9 it
                    // is half faded.
                    ImageIndication.color = Color.Lerp(color, alpha, (normalize- 0.8f) *5);
                }
                // The yielded value is ignored, so each step waits one frame.
                yield return true;
            }
        }
    }
}
