/*
 * Shows a panel whose action button runs a delegate and a label supplied by each ShowWitchAction
 * call. The click handler first sends the player to the heart-refill panel when no lives remain
 * and a refill was asked for.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseHeartPanel : MenuPanel, IManageStart
{
    public static LoseHeartPanel instance;

    System.Action action;

    public Text ButtonText;

    bool fill;

    public override string ToString()
    {
        return gameObject.name;
    }

    public int Priority()
    {
        return 0;
    }

    public void ManageStart()
    {
        Startt();
    }

    void Startt()
    {
        instance = this;
        
        SetReferance();
    }

    bool referance;
    void SetReferance()
    {
        if (referance)
            return;

        referance = true;

        // Passing true includes inactive children, so the buttons are found even while the panel
        // is hidden.
        Transform[] o = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in o)
        {
            if (t.name.Equals("Text - Button"))
            {
                ButtonText = t.GetComponent<Text>();
            }
            if (t.name.Equals("Button - Exit"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - Exit"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { OnClickClosePanel(); });
            }
            if (t.name.Equals("Button - Act"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - Act"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { ActOnClick(); });
            }

        }
    }

    /// <summary>
    /// ManageStart must run first, because ButtonText and the button handlers are set by
    /// SetReferance.
    /// </summary>
    public void ShowWitchAction(System.Action action, string buttonText, MenuPanel panel, bool fill)
    {

        // Links both panels: this one reopens panel after it closes, and marking panel with this
        // stops panel's own chained reopen while Show pushes it aside.
        if (panel != null)
        {
            panel.PanelShowMeAfterClose = this;
            ShowAfterClose = panel;
        }
        ButtonText.text = buttonText;
        this.action = action;
        Show();
        this.fill = fill;

    }

    public void ActOnClick()
    {
        Audio.instance.playSound("Click", 0.05f);
        if (LivesManager.GetLivesLeft() == 0 && fill)
        {
            // Passes ActOnClick itself, so a later callback reruns the lives check instead of
            // calling action directly.
            FillHeartsPanel.instance.ShowWithAction(ActOnClick, this);
        }
        else
        {
            ShowAfterClose = null;
            action();
        }
        

    }
}
