/*
 * Finds the bottom bar's three boost buttons, their check marks, plus icons and count labels, and
 * the instructions and menu buttons, by object name under this transform, for BoostsHandler to
 * copy. Activate must run first: it sets the shared instance, builds the three-slot arrays and
 * places the bar at the banner's top. SetOnClicks and SetBoostGraphic then give the buttons
 * actions and sprites.
 */
using BlockBlastTwo;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BottomPanel : MonoBehaviour
{
    public static BottomPanel instance;
    public Button[] BoostsButtons;
    public Text[] BoostsTexts;
    public GameObject[] BoostsPlus;
    public GameObject[] BoostsV;
    public Button instructions;
    public Button menu;
    public void SetBoostGraphic(Sprite boostA, Sprite boostB, Sprite boostC)
    {
        BoostsButtons[0].image.sprite = boostA;
        BoostsButtons[1].image.sprite = boostB;
        BoostsButtons[2].image.sprite = boostC;
    }
    /// <summary>
    /// Old listeners are removed first so calling this again replaces actions instead of stacking
    /// them; instructions and menu are wired only if they were found.
    /// </summary>
    public void SetOnClicks(System.Action boostA, System.Action boostB, System.Action boostC, System.Action menuA, System.Action boostInstructionA)
    {
        BoostsButtons[0].onClick.RemoveAllListeners();
        BoostsButtons[1].onClick.RemoveAllListeners();
        BoostsButtons[2].onClick.RemoveAllListeners();

        BoostsButtons[0].onClick.AddListener(() => boostA());
        BoostsButtons[1].onClick.AddListener(() => boostB());
        BoostsButtons[2].onClick.AddListener(() => boostC());

        if (instructions != null)
        {
            instructions.onClick.RemoveAllListeners();
            instructions.onClick.AddListener(() => boostInstructionA());
        }


        if (menu != null)
        {
            menu.onClick.RemoveAllListeners();
            menu.onClick.AddListener(() => menuA());
        }

    }


    /// <summary>
    /// The instance is set here, not in Awake, so BottomPanel.instance is only usable after this
    /// call.
    /// </summary>
    public void Activate()
    {
        instance = this;
        BoostsButtons = new Button[3];

        BoostsTexts = new Text[3];
        BoostsPlus = new GameObject[3];
        BoostsV = new GameObject[3];
        Set("boostAparent", 0);
        Set("boostBparent", 1);
        Set("boostCparent", 2);
        SetPosition();
    }
    /// <summary>
    /// GetWorldCorners orders corners bottom-left, top-left, top-right, bottom-right, so index 1
    /// gives the top edge in world space.
    /// </summary>
    public float GetWorldTopY()
    {
        Vector3[] v = new Vector3[4];
        GetComponent<RectTransform>().GetWorldCorners(v);
        return v[1].y;
    }
    void Start()
    {
    }
    void SetPosition()
    {
    
        transform.position = new Vector3(transform.position.x, AdmobAdsImp.BannerWorldTopY(false), transform.position.z); 
    }
    /// <summary>
    /// Scans every child, inactive ones included, on each call; marks, plus icons and labels match
    /// only when their direct parent has the given name, so each slot gets its own button's parts.
    /// </summary>
    void Set(string parent, int i)
    {
        Transform[] T = transform.GetComponentsInChildren<Transform>(true);
        foreach (Transform T2 in T)
        {
            if (T2.name.Equals(parent))
                BoostsButtons[i] = T2.GetComponent<Button>();

            if (T2.name.Equals("Image - V") && T2.parent.name.Equals(parent))
                BoostsV[i] = T2.gameObject;

            if (T2.name.Equals("Image - Plus") && T2.parent.name.Equals(parent))
                BoostsPlus[i] = T2.gameObject;

            if (T2.name.Equals("Text - ObjectiveCount") && T2.parent.name.Equals(parent))
                BoostsTexts[i] = T2.GetComponent<Text>();

            if (T2.name.Equals("button - instructions"))
                instructions = T2.GetComponent<Button>();

            if (T2.name.Equals("button - Menu"))
                menu = T2.GetComponent<Button>();

        }
    }
}
