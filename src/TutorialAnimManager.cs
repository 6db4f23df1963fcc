/*
 * Plays the tutorial animation in a loop. Phases run in ascending PhaseID order, and each one
 * fires every item with that ID and flies the finger to the item marked FingerMove. A phase then
 * waits on a shared counter until every motion it started is done. After the last phase the finger
 * leaves toward the bottom right, and the whole sequence resets and starts again. OneDistance, the
 * gap between cells '0,0' and '0,1', is stored statically so items can time their slides per cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialAnimManager : MonoBehaviour
{
    List<TutorialAnimItem> datas = new List<TutorialAnimItem>();
    private Transform finger;
    public static float OneDistance = 0;
    public float bendMultiplyP = 1;
    public float bendMultiplyN = 1;
    public float duration = 0.3f;
    // Start is called before the first frame update
    void Start()
    {
        // Includes inactive children, since some items only switch on during a phase. The list is
        // filled once and copied for each run.
        datas.AddRange(GetComponentsInChildren<TutorialAnimItem>(true));
        finger = transform.parent.Find("Finger");
        finger.gameObject.SetActive(false);
    }

    public void RunAnim()
    {
        StartCoroutine(Runn(true));
    }

    /// <summary>
    /// Starts itself again at the end, so after RunAnim the sequence repeats indefinitely. The
    /// first flag only decides whether the finger and OneDistance are set up.
    /// </summary>
    IEnumerator Runn(bool first)
    {
        if (first)
        {
            finger = transform.parent.Find("Finger");
            finger.gameObject.SetActive(true);
            finger.SetAsLastSibling();

            OneDistance = Vector3.Distance(transform.Find("0,0").position,
                transform.Find("0,1").position);
        }


        int phase = 0;
        List<TutorialAnimItem> datasCopy = new List<TutorialAnimItem>(datas);
        int saftey = 10000;
        finger.position = new Vector3(-1.4f, -1.4f, 0);
        // Every item is reset before any acts, and that first Reset is also when each item caches
        // its authored state.
        for (int a = datasCopy.Count - 1; a >= 0; a--)
        {
            datasCopy[a].Reset();
        }

        bool fingerExit = false;
        bool fingerExitOnce = false;
        while (datasCopy.Count > 0)
        {
            var counterE = new BlockBlastTwo.CounterByReferance();

            // One decrement per phase: if some PhaseID is never reached, e.g. a negative one, the
            // run logs an error and gives up after 10000 phases.
            saftey--;
            if (saftey == 0)
            {
                Debug.LogError("Runn 10000");
                yield break;
            }

            TutorialAnimItem fingerRef = null;

            // Walking backwards lets RemoveAt run inside the loop. If several FingerMove items
            // share a phase, the one earliest in the list becomes the finger's target, because it
            // is assigned last.
            for (int a = datasCopy.Count - 1; a >= 0; a--)
            {
                if (datasCopy[a].PhaseID == phase)
                {
                    if (datasCopy[a].FingerMove)
                    {
                        fingerRef = datasCopy[a];
                    }
                    datasCopy[a].Act(finger, counterE, ref fingerExit);
                    datasCopy.RemoveAt(a);

                    if (fingerExit && !fingerExitOnce)
                    {
                        fingerExitOnce = true;
                        var man = new Vector3(1.4f, -1.4f, 0);

                        // This exit flight is not counted on counterE, so the phase does not wait
                        // for it.
                        StartCoroutine(MoveSpin(man, () =>
                        {

                        }));
                    }
                }
            }

            if (fingerRef != null)
            {
                counterE.counter++;
                StartCoroutine(MoveSpin(fingerRef.transform.position, () =>
                {
                    counterE.counter--;
                }));
            }

            while (!counterE.IsFinish())
            {
                yield return null;
            }

            phase++;

        }

        // When no item asked the finger to leave, it flies off now and is waited on. Otherwise it
        // already left during a phase, and a one-second pause follows instead.
        if (!fingerExit)
        {
            Vector3 fendPos = new Vector3(1.4f, -1.4f, 0);
            BlockBlastTwo.CounterByReferance counter = new BlockBlastTwo.CounterByReferance();

            counter.counter++;
            StartCoroutine(MoveSpin(fendPos, () =>
            {
                counter.counter--;
            }));

            while (!counter.IsFinish())
            {
                yield return null;
            }
        }
        else
        {
            yield return new WaitForSeconds(1);
        }
        StartCoroutine(Runn(false));
    }

    /// <summary>
    /// Moves the finger along an arc: the straight path is lifted on y and z by a random bend times
    /// sin(pi t), which is zero at both ends and largest halfway. Meanwhile, scale grows to 1.2 by
    /// t = 0.5 and returns to 1. Calls onFinish after the frame that reaches t = 1.
    /// </summary>
    IEnumerator MoveSpin(Vector3 targetPosition, Action onFinish)
    {
        Vector3 startScaleV = Vector3.one * 1;
        Vector3 midScaleV = Vector3.one * 1.2f;
        Vector3 endScaleV = Vector3.one * 1;

        Vector3 startPosition = finger.position;
        Vector3 endPosition = targetPosition;

        float randomBend = UnityEngine.Random.Range(2.5f * bendMultiplyN, 4.5f * bendMultiplyP);
        Vector3 bendinggg = new Vector3(0, randomBend, randomBend);

        float startTime = Time.time;
        float normalize = 0;
        while (normalize < 1)
        {
            normalize = (Time.time - startTime) / duration;

            if (normalize > 1)
            {
                normalize = 1;
            }

            Vector3 currentPos = Vector3.Lerp(startPosition, endPosition, normalize);
            currentPos.x = currentPos.x + bendinggg.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            currentPos.y = currentPos.y + bendinggg.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            currentPos.z = currentPos.z + bendinggg.z * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            finger.position = currentPos;
            if (normalize < 0.5f)
            {
                finger.localScale = Vector3.Lerp(startScaleV, midScaleV, normalize * 2);
            }

            if (normalize > 0.5f)
            {
                finger.localScale = Vector3.Lerp(midScaleV, startScaleV, (normalize - 0.5f) * 2);
            }

            yield return null;
        }

        onFinish();
    }

}
