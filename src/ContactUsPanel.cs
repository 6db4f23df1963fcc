/*
 * Drives a contact form panel. It shows either a blank message form or, when the contact handler
 * holds a reply, the reply with its own answer field. ManageStart registers the static instance
 * and wires child references once. Show picks which form appears, SendOnClick forwards the typed
 * text to the handler, and the handler calls MessageSentNotify back with the outcome.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContactUsPanel : MenuPanel, IManageStart
{
    public static ContactUsPanel instance;
    private bool referance;
    public GameObject NormalPanel;
    public GameObject ResponsePanel;
    public Text ResponseText;
    public InputField ResponseInput;
    public InputField NormalInput;
    public GameObject DidSendParent;
    public Text DidSendText;

    public void ManageStart()
    {
        Startt();
        SetReferance();
    }

    /// <summary>
    /// Runs once per instance. It finds children by exact name, including inactive ones, so a child
    /// renamed in the scene leaves its field unset.
    /// </summary>
    private void SetReferance()
    {
        if (referance)
            return;
        referance = true;

        Transform[] all = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in all)
        {
            if (t.name.Equals("NormalParent"))
                NormalPanel = t.gameObject;
            if (t.name.Equals("ResponseParent"))
                ResponsePanel = t.gameObject;
            if (t.name.Equals("Text - response msg"))
                ResponseText = t.GetComponent<Text>();
            if (t.name.Equals("InputField-response"))
                ResponseInput = t.GetComponent<InputField>();
            if (t.name.Equals("InputField-normal"))
                NormalInput = t.GetComponent<InputField>();
            if (t.name.Equals("DidSendMessage"))
                DidSendParent = t.gameObject;
            if (t.name.Equals("Text - messageError"))
                DidSendText = t.GetComponent<Text>();

            // Listeners are cleared before adding, so each of these buttons ends up with the
            // single handler added here.
            if (t.name.Equals("Button - Exit"))
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            if (t.name.Equals("Button - Exit"))
                t.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnClickClosePanel();
                    RateUsPanel.instance.ShowFinger();
                });
            if (t.name.Equals("Button - Send"))
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            if (t.name.Equals("Button - Send"))
                t.GetComponent<Button>().onClick.AddListener(() => { SendOnClick(); });
        }
    }

    public int Priority()
    {
        return 0;
    }

    private void Startt()
    {
        instance = this;
    }

    /// <summary>
    /// Both panels are set from the same check, so one shows and the other hides.
    /// </summary>
    public override void Show()
    {
        base.Show();
        if (HaveResponse())
            ResponseText.text = ContactUsHandler.instance.msg;

        NormalPanel.SetActive(!HaveResponse());
        ResponsePanel.SetActive(HaveResponse());
    }

    /// <summary>
    /// A reply is present whenever the handler's message is not the empty string.
    /// </summary>
    private bool HaveResponse()
    {
        return ContactUsHandler.instance.msg != string.Empty;
    }

    public void SendOnClick()
    {
        string text;
        if (HaveResponse())
        {
            text = ResponseInput.text;
        }
        else
        {
            text = NormalInput.text;
        }
        // An empty message is not sent; the error line shows instead.
        if (text.Length == 0)
        {
            DidSendParent.SetActive(true);
            DidSendText.text = "Message is empty";
        }
        else
        {
            // MessageSentNotify receives the result later, by which time the user may have left
            // the panel.
            ContactUsHandler.instance.SendData(text, MessageSentNotify);
            Audio.instance.playSound("Click", .05f);
        }
    }

    public void MessageSentNotify(bool succsses)
    {
        // Ignores results that arrive after another panel has become current, so hidden UI is left
        // alone.
        if (MenuPanel.CurrentlyIn != this)
            return;
        DidSendParent.SetActive(true);
        DidSendText.text = succsses ? "Message Sent" : "Error occurred Please Try Again";
    }

    /// <summary>
    /// Once the panel has finished entering with a reply on screen, the handler is told that the
    /// reply was seen.
    /// </summary>
    public override void OnFinishEnter()
    {
        if (HaveResponse())
        {
            ContactUsHandler.instance.ResponseSeen();
        }
    }
}
