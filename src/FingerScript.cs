/*
 * Moves the object along its up direction forever while enabled. It rises over one second from its
 * starting local position to Range units above, then falls back over another second.
 */
using UnityEngine;
using System.Collections;

public class FingerScript : MonoBehaviour {

    Vector3 StartPos;
    public float Range = 20f;

    void Start () {
	    StartPos = transform.localPosition;
	}
	
	void OnEnable () {
        StartCoroutine(MoveFinger());
	}

    IEnumerator MoveFinger()
    {
        // OnEnable runs before Start on first activation, so waiting one frame lets Start record
        // StartPos before it is read here.
        yield return null;

        Vector3 BottomPos = StartPos;
        Vector3 TopPos = StartPos + transform.up * Range;

        float StartTime = Time.time;
        float Normalize = 0f;
        // Seconds per leg: elapsed time divided by it gives progress from 0 to 1.
        float Speed = 1f;
        transform.localPosition = BottomPos;

        while (true)
        {
            //go up
            Normalize = 0f;
            StartTime = Time.time;
            while (Normalize < 1f)
            {
                Normalize = (Time.time - StartTime) / Speed;
                // Clamping makes the last frame land exactly on the endpoint and ends the inner
                // loop.
                Normalize = Normalize > 1f ? 1f : Normalize;
                transform.localPosition = Vector3.Lerp(BottomPos, TopPos, Normalize);
                yield return true;
            }
            //go down
            Normalize = 0f;
            StartTime = Time.time;
            while (Normalize < 1f)
            {
                Normalize = (Time.time - StartTime) / Speed;
                Normalize = Normalize > 1f ? 1f : Normalize;
                transform.localPosition = Vector3.Lerp(TopPos, BottomPos, Normalize);
                yield return true;
            }
        }
    }

}
