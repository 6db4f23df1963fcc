/*
 * Plays a staggered pop on the active transforms in ScaleObjects each time the object is enabled.
 * It then starts an endless, slower pulse on each transform in RepeatObjects. The copy list is
 * shared state: each pop removes its transform from copy when it finishes, and each pulse waits
 * until its transform is gone from copy. So an object in both lists pops first and pulses after,
 * while one listed only in RepeatObjects pulses at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAnimation : MonoBehaviour
{
	public List<Transform> ScaleObjects;
	public List<Transform> RepeatObjects;
	private List<Transform> copy;
	public float delay = 0.2f;
	public bool forceOneScale;
	private int repeatIndex;

	/// <summary>
	/// Holds the first scale seen for each transform and is kept across re-enables, so a restart in
	/// mid-animation doesn't take an enlarged scale as its base.
	/// </summary>
	private Dictionary<Transform, Vector3> scalesStart = new Dictionary<Transform, Vector3>();

	private void OnEnable()
	{
		StartEffect();
	}

	public void StartEffect()
	{
		copy = new List<Transform>(ScaleObjects);
		int incrementer = 0;
		for (int i = 0; i < copy.Count; i++)
		{
			if(copy[i] == null)
			{
				continue;
			}
			if (copy[i].gameObject.activeSelf)
			{
				// Only active objects advance the stagger, so the third active one waits 2 * 0.1 =
				// 0.2 s before popping.
				StartCoroutine(ScaleC(copy[i], incrementer * 0.1f));
				incrementer++;
			}
		}
		for (int i = 0; i < RepeatObjects.Count; i++)
		{
			StartCoroutine(Repeat(RepeatObjects[i]));
		}
	}

	private IEnumerator ScaleC(Transform tran, float sdelay)
	{
		if (!scalesStart.ContainsKey(tran))
		{
			scalesStart.Add(tran, tran.localScale);
		}
		yield return null;

		yield return new WaitForSeconds(sdelay);

		Vector3 scaleStart = forceOneScale ? Vector3.one : scalesStart.ContainsKey(tran) ? scalesStart[tran] : tran.localScale;
		Vector3 scaleEnd = scaleStart * 1.1f;

		float startTime = Time.time;
		float normalize = 0;
		while (normalize < 1)
		{
			// With delay 0.2 the pop lasts 0.4 s: it grows to 1.1x by 0.2 s and is back at base
			// scale at 0.4 s.
			normalize = (Time.time - startTime) / (delay * 2);
			normalize = normalize > 1 ? 1 : normalize;

			if (normalize < 0.5f)
			{
				tran.localScale = Vector3.Lerp(scaleStart, scaleEnd, normalize * 2);
			}
			else
			{
				tran.localScale = Vector3.Lerp(scaleEnd, scaleStart, normalize * 2 - 1);
			}
			yield return null;
		}
		copy.Remove(tran);
	}

	private IEnumerator Repeat(Transform tran)
	{
		if (!scalesStart.ContainsKey(tran))
		{
			scalesStart.Add(tran, tran.localScale);
		}

		while (copy.Contains(tran))
		{
			yield return null;
		}

		Vector3 scaleStart = forceOneScale ? Vector3.one : scalesStart.ContainsKey(tran) ? scalesStart[tran] : tran.localScale;
		Vector3 scaleEnd = scaleStart * 1.05f;
		// This loop never exits. Each cycle takes delay * 6 (1.2 s at 0.2) and peaks at 1.05x, and
		// it repeats until the coroutine is stopped, for example when the object is disabled.
		for (int i = ++repeatIndex; true; )
		{
			float startTime = Time.time;
			float normalize = 0;
			while (normalize < 1)
			{
				normalize = (Time.time - startTime) / (delay * 6);
				normalize = normalize > 1 ? 1 : normalize;

				if (normalize < 0.5f)
				{
					tran.localScale = Vector3.Lerp(scaleStart, scaleEnd, normalize * 2);
				}
				else
				{
					tran.localScale = Vector3.Lerp(scaleEnd, scaleStart, normalize * 2 - 1);
				}

				yield return null;
			}
		}
	}
}
