/*
 * Base for panels that slide horizontally across the screen, tracking at most one panel as
 * CurrentlyIn. Show activates the panel and sends the current panel out before sliding in; Hide
 * slides out. Both run the same coroutine, which takes its direction from IsIn, and both are
 * ignored while IsMoving is set. When a slide out ends, the panel deactivates and may show its
 * ShowAfterClose, unless another panel marked it through PanelShowMeAfterClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuPanel : MonoBehaviour
{
    [HideInInspector]
    public bool IsIn;
    [HideInInspector]
    public bool IsMoving;
    [HideInInspector]
    public MenuPanel ShowAfterClose;

    [HideInInspector]
    public MenuPanel PanelShowMeAfterClose;

    public static MenuPanel CurrentlyIn;


    public virtual void OnCreate()
    {

    }

    public virtual void Show()
    {
        if (IsMoving)
            return;
        this.gameObject.SetActive(true);

        if (CurrentlyIn != null)
            CurrentlyIn.Hide();

        StartCoroutine(MoveInOut());

    }

    public virtual void Hide()
    {
        if (IsMoving)
            return;

        StartCoroutine(MoveInOut());

    }

    public virtual void OnFinishEnter()
    {

    }

    private IEnumerator MoveInOut()
    {

        Audio.instance.playSound("SwishIn", 0.05f);
        CurrentlyIn = this;

        float outSidex = 5;
        float midX = 0.1f;
        float speedFast = 0.1f;
        float speedSlow = 0.3f;

        float y = transform.position.y;

        // Entering goes from x -5 to 0.1 (overshoot) to 0; leaving goes from 0 to -0.1 to 5. y is
        // kept and z is forced to 0.
        Vector3 startPosition = IsIn ? new Vector3(0, y, 0) : new Vector3(-outSidex, y, 0);
        Vector3 midPosition = IsIn ? new Vector3(-midX, y, 0) : new Vector3(midX, y, 0);
        Vector3 endPosition = IsIn ? new Vector3(outSidex, y, 0) : new Vector3(0, y, 0);

        // Each of the two legs lasts speedA seconds: 0.1 when leaving (0.2 s in total) and 0.3
        // when entering (0.6 s in total).
        float speedA = IsIn ? speedFast : speedSlow;

        float startTime = Time.time;
        float normalize = 0;

        IsIn = !IsIn;

        IsMoving = true;

        while (normalize < 1)
        {

            normalize = (Time.time - startTime) / speedA;
            // Clamping makes the last frame land exactly on the leg's target.
            normalize = normalize > 1 ? 1 : normalize;
            transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
            yield return null;
        }

        startTime = Time.time;
        normalize = 0;

        while (normalize < 1)
        {

            normalize = (Time.time - startTime) / speedA;
            normalize = normalize > 1 ? 1 : normalize;
            transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
            yield return null;
        }
        IsMoving = false;

        if (IsIn)
        {
            OnFinishEnter();
        }
        else
        {
            if (CurrentlyIn == this)
                CurrentlyIn = null;

            if (ShowAfterClose != null)
            {
                // A set mark means this panel was only pushed aside, so its chained panel is kept
                // rather than shown, and the mark is cleared.
                if (PanelShowMeAfterClose == null)
                {
                    ShowAfterClose.Show();
                    ShowAfterClose = null;
                }
                PanelShowMeAfterClose = null;

            }
            this.gameObject.SetActive(false);
        }


        yield break;
    }

    public virtual void OnClickClosePanel()
    {
        Audio.instance.playSound("Click", 0.05f);
        Hide();
    }
}
