/*
 * Shows a prize popup with up to five boost slots and a title. ManageStart scans the children once
 * to fill five Text and Image slots. It then stores the title text so OnDisable can restore it
 * after a custom title. SetPrizeData places one, two or three prizes in fixed slot patterns,
 * activates the panel and rebinds the close button to hide it and call the caller's onClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PrizePanel : MonoBehaviour, IManageStart {

    public static PrizePanel instance;
    public Image[] Images;
    public Text[] Texts;

    public Text TitleText;
    private string titleDefault;


    public void ManageStart()
    {
        SetReferance();
        instance = this;
        // Read after SetReferance, because the scan may replace TitleText.
        titleDefault = TitleText.text;
    }

    bool referance;

    void SetReferance()
    {

        if (referance)
            return;
        referance = true;

        // A slot's index is its child name's number minus one, so "boost1" goes to index 0. A
        // missing child leaves that slot null.
        Images = new Image[5];
        Texts = new Text[5];

        Transform[] Children = GetComponentsInChildren<Transform>(true);
        // The outer loop scans every child five times, and TitleText is reassigned to the same
        // object on each pass.
        for (int i = 1; i <= 5; i++)
        {
            foreach (Transform child in Children)
            {
                if (child.name.Equals("Text - boost" + i.ToString()))
                {
                    Texts[i - 1] = child.GetComponent<Text>();
                }
                if (child.name.Equals("Image - boost" + i.ToString()))
                {
                    Images[i - 1] = child.GetComponent<Image>();
                }
                if (child.name.Equals("Text - Title"))
                {
                    TitleText = child.GetComponent<Text>();
                }
            }
        }
    }


    public int Priority()
    {
        return 1;
    }

    void OnEnable()
    {
        Audio.instance.playSound("GameWin", 0.05f);
    }

    /// <summary>
    /// The title is set before the length check, so it stays applied even when mismatched arrays
    /// are rejected. Equal lengths of 0 or more than 3 hide every slot, but the panel still opens.
    /// </summary>
    public void SetPrizeData(string[] textStrings, Sprite[] prizeSprites, Action onClose, string title = "")
    {
        if(!string.IsNullOrEmpty(title))
            TitleText.text = title;

        if (textStrings.Length != prizeSprites.Length)
        {
            Debug.LogError("array length error");
            return;
        }

        for (int i = 0; i < Texts.Length; i++)
        {
            Texts[i].gameObject.SetActive(false);
            Images[i].gameObject.SetActive(false);
        }

        // One prize goes in slot index 1, two prizes go in indices 3 and 4, and three prizes go in
        // indices 0, 1 and 2.
        if (textStrings.Length == 1)
        {
            int index = 1;
            Texts[index].gameObject.SetActive(true);
            Images[index].gameObject.SetActive(true);
            Texts[index].text = textStrings[0];
            Images[index].sprite = prizeSprites[0];
        }
        else if (textStrings.Length == 2)
        {
            int index = 3;
            Texts[index].gameObject.SetActive(true);
            Images[index].gameObject.SetActive(true);
            Texts[index].text = textStrings[0];
            Images[index].sprite = prizeSprites[0];

            index = 4;
            Texts[index].gameObject.SetActive(true);
            Images[index].gameObject.SetActive(true);
            Texts[index].text = textStrings[1];
            Images[index].sprite = prizeSprites[1];
        }
        else if (textStrings.Length == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                Texts[i].gameObject.SetActive(true);
                Images[i].gameObject.SetActive(true);
                Texts[i].text = textStrings[i];
                Images[i].sprite = prizeSprites[i];
            }
        }

        gameObject.SetActive(true);
        
        // Uses the first Button found, inactive ones included. Its listeners are cleared so only
        // the latest onClose runs.
        gameObject.GetComponentInChildren<Button>(true).onClick.RemoveAllListeners();
        gameObject.GetComponentInChildren<Button>(true).onClick.AddListener(delegate {
            gameObject.SetActive(false);
            Audio.instance.playSound("Click", 0.05f);
            if (onClose != null)
            {
                onClose();
            }
        });
    }

    private void OnDisable()
    {
        // Restores the title that ManageStart stored, so a custom title lasts only one showing.
        TitleText.text = titleDefault;
    }
}
