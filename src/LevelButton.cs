/*
 * Drives one level button on the map. SetLevel decides visibility, highlight scale, interactivity,
 * coin and stars by comparing the level number with MapPositioner's MaxLevel and
 * MaxLevelAvialable, then SetDisableEnableButton picks the sprite and scale from the level's hard
 * type and the map metadata. OnEnable starts two endless coroutines, one bobbing the coin and one
 * pulsing the indication image; Unity stops them when the object is deactivated, and they restart
 * on the next enable. AnimateStarsCountC pops the stars in, and OnLevelClick opens the start
 * panel.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public int LevelId;
    public Text LevelNumber;
    public Button ButtonImage;
    public Image[] Stars;
    public Color UnusedStar;
    public int StarsCount;
    public Transform coin;
    public Image ImageIndication;
    public GameObject PressButtonFinger;
    private void OnEnable()
    {
        StartCoroutine(MoveCoin());
        StartCoroutine(MoveIndication());
    }
    public void SetLevel(int levelId)
    {
        // Hidden for non-positive ids and for ids above MapPositioner.MaxLevelAvialable().
        gameObject.SetActive(levelId <= 0 ? false : (levelId > MapPositioner.MaxLevelAvialable() ? false : true));
        LevelId = levelId;

        LevelNumber.text = levelId.ToString();
        // Only the next unplayed level, MaxLevel + 1, is enlarged: with MaxLevel 12, level 13 is
        // drawn at 1.3.
        transform.localScale = Vector3.one * (LevelId == MapPositioner.instance.MaxLevel + 1 ? 1.3f : 1f);

        // Completed levels and the next one are clickable; later levels are shown but not
        // interactable.
        bool isSimple = levelId <= MapPositioner.instance.MaxLevel + 1;
        SetDisableEnableButton(isSimple);
        // The coin marks every third level not yet completed, e.g. with MaxLevel 10 level 12 shows
        // it and level 9 does not.
        coin.gameObject.SetActive(LevelId % 3 == 0 && levelId > MapPositioner.instance.MaxLevel ? true : false);
        ImageIndication.gameObject.SetActive(false);
        SetStarsCount();
    }
    public void SetDisableEnableButton(bool enable)
    {
        int hardType = OverRideEvents.instance.GetHardLevelIndex(LevelId);
        int btnindex = 0;
        if (hardType == 2) btnindex = 1;
        if (hardType == 1) btnindex = 0;
        // Normal levels cycle through seven sprites, changing every ten levels: levels 1 to 10 use
        // index 2, 11 to 20 use 3, and 71 to 80 return to 2. Hard type 2 uses index 1, and any
        // other type uses index 0.
        if (hardType == 0) btnindex = 2 + (Mathf.Max(0, (LevelId - 1) / 10) % 7);


        Sprite data = LevelsMapData.GetData().GetButtonSprite(btnindex);
        if (data != null)
        {
            ButtonImage.image.sprite = data;
        }
        else
        {
            // Fallback when the map data has no sprite. LevelId / 10 is integer division, so
            // CeilToInt sees a whole number, e.g. level 25 with eight balls gives 2 % 6 = 2, then
            // index 3. For positive ids the index lies from 1 to Balls.Length - 2.
            int ballId = Mathf.CeilToInt(LevelId / 10) % (ReferanceHandler.instance.Balls.Length - 2);
            ballId = ballId < 0 ? 0 : ballId + 1;
            ButtonImage.image.sprite = ReferanceHandler.instance.Balls[ballId];
        }

        float mult = 1;
        float m_ceff1 = 1;
        float m_ceff2 = 1;


        if (LevelsMapData.GetData().GetMeta() != null)
        {
            if (!string.IsNullOrEmpty(LevelsMapData.GetData().GetMeta()["lvl_btn_number_pos"]))
            {
                // The value is expected as "x,y,z" and is parsed with the invariant culture, so
                // '.' is the decimal separator on any device locale.
                float x = float.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_number_pos"].Value.Split(',')[0], CultureInfo.InvariantCulture);
                float y = float.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_number_pos"].Value.Split(',')[1], CultureInfo.InvariantCulture);
                float z = float.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_number_pos"].Value.Split(',')[2], CultureInfo.InvariantCulture);
                LevelNumber.transform.localPosition = new Vector3(x, y, z);
            }
            if (!string.IsNullOrEmpty(LevelsMapData.GetData().GetMeta()["lvl_btn_number_size"]))
            {
                LevelNumber.fontSize = int.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_number_size"].Value);
            }
            if (!string.IsNullOrEmpty(LevelsMapData.GetData().GetMeta()["lvl_btn_n_scale"]))
            {
                mult = float.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_n_scale"].Value, CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(LevelsMapData.GetData().GetMeta()["lvl_btn_h1_scale"]))
            {
                m_ceff1 = float.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_h1_scale"].Value, CultureInfo.InvariantCulture);
            }
            if (!string.IsNullOrEmpty(LevelsMapData.GetData().GetMeta()["lvl_btn_h2_scale"]))
            {
                m_ceff2 = float.Parse(LevelsMapData.GetData().GetMeta()["lvl_btn_h2_scale"].Value, CultureInfo.InvariantCulture);
            }
        }

        // Scale defaults to 1; normal levels use lvl_btn_n_scale, hard type 1 uses
        // lvl_btn_h1_scale and hard type 2 uses lvl_btn_h2_scale when these keys are present.
        float scale = mult;
        if (hardType == 1) scale = m_ceff1;
        if (hardType == 2) scale = m_ceff2;
        ButtonImage.transform.localScale = new Vector3(scale, scale, scale);
        ButtonImage.interactable = enable;
    }

    public void ShowFingerOnButton()
    {
        // Does nothing without a finger object or when it is already showing; SetAsLastSibling
        // draws it above the other children of its parent.
        if (PressButtonFinger == null || PressButtonFinger.activeSelf) return;
        PressButtonFinger.transform.position = transform.position;
        PressButtonFinger.SetActive(true);
        PressButtonFinger.transform.SetAsLastSibling();
    }

    private void SetStarsCount()
    {
        StarsCount = 0;
        // Saved stars are read only for completed levels (1 to MaxLevel). The next level shows all
        // empty stars, and stars of later levels are hidden.
        if (LevelId < MapPositioner.instance.MaxLevel + 1 && LevelId > 0)
        {
            StarsCount = PlayerPrefs.GetInt("lsta" + LevelId.ToString());
        }
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(LevelId <= MapPositioner.instance.MaxLevel + 1 ? true : false);
            if (i < StarsCount)
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[0];
                Stars[i].color = Color.white;
            }
            else
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[1];
                Stars[i].color = UnusedStar;
            }
        }
    }

    public void HideStars()
    {
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike SetStarsCount, this reads the saved count without checking MaxLevel. Over 0.8 s, star
    /// i grows during the normalised span from 0.2·i to 0.2·i + 0.6, and Vector3.Lerp clamps
    /// outside it: with three stars, star 0 grows over 0 to 0.6, star 1 over 0.2 to 0.8 and star 2
    /// over 0.4 to 1.0.
    /// </summary>
    public IEnumerator AnimateStarsCountC()
    {
        StarsCount = PlayerPrefs.GetInt("lsta" + LevelId.ToString());
        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(LevelId <= MapPositioner.instance.MaxLevel + 1 ? true : false);
            if (i < StarsCount)
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[0];

                Stars[i].color = Color.white;
            }
            else
            {
                Stars[i].sprite = ReferanceHandler.instance.Star[1];
                Stars[i].color = UnusedStar;
            }
            Stars[i].transform.localScale = Vector3.zero;
        }

        float startTime = Time.time;
        float normalize = 0;
        while (normalize < 1)
        {
            normalize = Mathf.Min(1f, (Time.time - startTime) / 0.8f);
            for (int i = 0; i < Stars.Length; i++)
            {
                Stars[i].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (normalize - 0.2f * i) / 0.6f);
            }

            yield return null;
        }


    }

    public void OnLevelClick()
    {
        // Clicks are ignored while a menu panel is open, the map is being dragged or the avatar is
        // animating.
        if (MenuPanel.CurrentlyIn != null) return;
        if (MapDrag.instance.IsDragging) return;
        if (LevelAvatar.instance.isAnimating) return;
        Audio.instance.playSound("Click", 0.05f);
        StartGamePanel.instance.SetAsLevel(LevelId, false);
        if (PressButtonFinger != null) PressButtonFinger.SetActive(false);
    }

    /// <summary>
    /// Moves the coin endlessly between local heights 100 and 130, one second per direction.
    /// </summary>
    IEnumerator MoveCoin()
    {
        if (coin == null) yield break;

        Vector3 topPos = new Vector3(0, 130, 0);
        Vector3 bottomPos = new Vector3(0, 100, 0);

        float startTime = Time.time;
        float normalize = 0;
        float speed = 1f;

        coin.localPosition = new Vector3(0, UnityEngine.Random.Range(100, 130), 0);
        while (true)
        {
            normalize = 0;
            startTime = Time.time;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1f ? 1f : normalize;

                coin.localPosition = Vector3.Lerp(bottomPos, topPos, normalize);
                yield return true;
            }

            normalize = 0;
            startTime = Time.time;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1f ? 1f : normalize;

                coin.localPosition = Vector3.Lerp(topPos, bottomPos, normalize);
                yield return true;
            }
        }

    }

    /// <summary>
    /// Each one-second cycle scales the image from 1 to 2. (normalize - 0.8) * 5 stays below zero
    /// until 0.8, and Color.Lerp clamps it, so the image fades only in the last fifth: at 0.9 alpha
    /// is 0.5. Full opacity is restored at the start of each cycle.
    /// </summary>
    IEnumerator MoveIndication()
    {
        Vector3 startScale = Vector3.one * 1.0f;
        Vector3 endScale = Vector3.one * 2f;

        float startTime = Time.time;
        float normalize = 0;
        float speed = 1f;
        Color color = ImageIndication.color;
        color.a = 1f;

        Color alpha = color;
        alpha.a = 0f;

        while (true)
        {
            normalize = 0;
            startTime = Time.time;
            ImageIndication.color = color;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / speed;
                normalize = normalize > 1f ? 1f : normalize;

                ImageIndication.transform.localScale = Vector3.Lerp(startScale, endScale, normalize);
                if (normalize > 0.5f)
                {
                    ImageIndication.color = Color.Lerp(color, alpha, (normalize - 0.8f) * 5f);
                }

                yield return true;
            }
        }

    }

}
