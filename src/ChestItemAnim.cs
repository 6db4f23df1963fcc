/*
 * Animates a chest object for a collect panel. It remembers the chest's original parent and local
 * pose, flies it along a curved, growing path to a new anchor, plays open, close and idle animator
 * states, and flies it back on close. BeforeStart must run before OnClose, because OnClose
 * restores the chest from the values BeforeStart captured. Both flights share the MoveC coroutine,
 * which ends by returning to an idle state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestItemAnim : MonoBehaviour, IChectCollectPanel
{
    public Transform chest;
    public Animator mator;
    public Transform centerPos;
    public System.Action OnFinish;
    private Transform parent;
    private Vector3 localposition;
    private Vector3 localscale;
    private Vector3 angle;
    /// <summary>
    /// True once the open state has been played; it picks between the first-open and already-open
    /// click states and gates the close state.
    /// </summary>
    private bool isOpen;

    public Transform GetCenterPos()
    {
        return centerPos;
    }

    /// <summary>
    /// Captures the chest's parent, local position, scale and rotation so OnClose can put it back,
    /// and marks the chest as closed.
    /// </summary>
    public void BeforeStart()
    {
        parent = chest.parent;
        localposition = chest.localPosition;
        localscale = chest.localScale;
        angle = chest.localEulerAngles;
        isOpen = false;
    }

    public void PlayDropAnim(Transform parent, Vector3 localPos)
    {
        chest.SetParent(parent);
        Vector3 start = transform.position;
        Vector3 end = parent.TransformPoint(localPos);
        // The flight starts at this object's current world point, ends at localPos in the new
        // parent's space, and grows to 2.5 times the current scale.
        StartCoroutine(MoveC(start, end, transform.localScale, transform.localScale * 2.5f));
    }

    public void PlayIdleAnim()
    {
        if (Random.Range(0, 2) == 1)
        {
            mator.Play("idle_chest_anim_1");
        }
        else
        {
            mator.Play("idle_chest_anim_2");
        }
    }

    public void PlayClickAnim()
    {
        if (!isOpen)
        {
            isOpen = true;
            mator.Play("open_chest_anim");
        }
        else
        {
            mator.Play("open_chest_anim_open");
        }
    }

    public void PlayCloseChestAnim()
    {
        if (isOpen)
        {
            mator.Play("close_chest_anim");
            isOpen = false;
        }
    }

    public void OnClose()
    {
        chest.SetParent(parent);
        chest.localEulerAngles = angle;
        Vector3 start = transform.position;
        Vector3 end = parent.TransformPoint(localposition);
        PlayCloseChestAnim();

        StartCoroutine(MoveC(start, end, transform.localScale, localscale));
        // OnFinish is invoked right after the return flight starts, not when it ends.
        OnFinish();
    }

    public Vector3 GetCardPosition()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// Moves along a straight line plus a sideways bulge over 0.3 seconds, with progress squared so
    /// the motion starts slow and speeds up. Example: start (0,0,0) and end (10,0,0) give delta
    /// (1,0,0) and a flip of (0,1) scaled by 1.5. At progress 0.5, reached near 0.21 s, the
    /// position is (5,1.5). The bulge switches sides when the start x is positive.
    /// </summary>
    private IEnumerator MoveC(Vector3 worldStart, Vector3 worldend, Vector3 scaleStart, Vector3 scaleEnd)
    {
        Vector3 startPos = worldStart;
        Vector3 endPos = worldend;
        float distance = Vector3.Distance(endPos, startPos);
        Vector3 delta = (endPos - startPos).normalized;
        Vector2 midDirectionMultiply = new Vector2(-1f, 1f);
        Vector3 mid = startPos + (delta * distance * .5f);
        Vector3 deltaFlip = new Vector2(delta.y * midDirectionMultiply.x, delta.x * midDirectionMultiply.y);
        deltaFlip *= startPos.x > 0 ? -1 : 1;
        deltaFlip *= distance * .15f;
        float startTime = Time.time;
        float normalize = 0;
        while (normalize < 1f)
        {
            normalize = Mathf.Min(1f, (Time.time - startTime) / .3f);
            normalize = normalize * normalize;
            Vector3 pos = Vector3.Lerp(startPos, endPos, normalize);
            pos.x += deltaFlip.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            pos.y += deltaFlip.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            transform.position = pos;
            transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, normalize);
            yield return null;
        }
        mator.Play("idle_chest_anim_1");
    }
}
