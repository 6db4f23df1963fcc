/*
 * Refreshes the lives count and the countdown text every frame, filling them from Start at once,
 * and opens the refill panel on click when lives aren't full.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LivesUI : MonoBehaviour
{
    public Text LivesCountText;
    public Text LivesTimeText;

    static Action awc;

    void Start()
    {
        Update();
    }

    void Update()
    {
        LivesCountText.text = LivesManager.GetLivesLeft().ToString();
        LivesTimeText.text = LivesManager.GetNextLivesTimeString();
    }

    public void OnClickFillLives()
    {
        Audio.instance.playSound("Click", 0.05f);
        if (!LivesManager.IsLivesFull())
        {
            FillHeartsPanel.instance.ShowWithAction(() => { }, null);
        }
    }
}
