/*
 * Plays a banner animation in which the object slides in from the left, overshoots slightly,
 * settles at the centre, holds, then slides out and runs the callback. The static instance is set
 * only by ManageStart, so Show callers need that to have run first.
 */
using System;
using UnityEngine;

public class BeforeBoostsMessage : MonoBehaviour, IManageStart
{
	public static BeforeBoostsMessage instnace;
	public void ManageStart()
	{
		instnace = this;
	}

	public int Priority()
	{
		return 0;
	}

	public virtual void Show(System.Action cb)
	{
		gameObject.SetActive(true);
		StartCoroutine(ShowAndHide(cb));
		Audio.instance.playSound("GameWinAnouncment");
	}

	System.Collections.IEnumerator ShowAndHide(System.Action cb)
	{
		// Only x is reset to -1000; the rest of the current local position is kept.
		Vector3 startPos = transform.localPosition;
		startPos.x = -1000f;
		transform.localPosition = startPos;
		// whoohoo sound
		yield return new WaitForSeconds(0.5f);
		Audio.instance.playSound("SwishIn");
		float startTime = Time.time;
		float normalize = 0f;
		Vector3 tilt = new Vector3(10,0,0);
		float speed = 0.4f;
		float tiltSpeed = 0.1f;
		// Each phase maps elapsed time to a clamped 0..1, so the move lasts speed (0.4s) or
		// tiltSpeed (0.1s) whatever the frame rate.
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / speed;
			normalize = normalize > 1 ? 1 : normalize;
			transform.localPosition = Vector3.Lerp(startPos,tilt,normalize);
			yield return null;
		}

		startTime = Time.time;
		normalize = 0f;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / tiltSpeed;
			normalize = normalize > 1 ? 1 : normalize;
			transform.localPosition = Vector3.Lerp(tilt,Vector3.zero,normalize);
			yield return null;
		}
		
		// wait title is up
		yield return new WaitForSeconds(1f);
		Audio.instance.playSound("SwishIn");
		
		startTime = Time.time;
		normalize = 0f;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / tiltSpeed;
			normalize = normalize > 1 ? 1 : normalize;
			transform.localPosition = Vector3.Lerp(Vector3.zero,-tilt,normalize);
			yield return null;
		}
		
		
		startTime = Time.time;
		normalize = 0f;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / speed;
			normalize = normalize > 1 ? 1 : normalize;
			// Ends at the negated start position, which puts x at 1000 on the right.
			transform.localPosition = Vector3.Lerp(-tilt,-startPos,normalize);
			yield return null;
		}

		if (cb != null)
		{
			cb();	
		}
	}
}
