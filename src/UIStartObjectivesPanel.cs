/*
 * Runs a start-of-level objectives banner. Show activates the panel, slides it in from the left,
 * holds it, slides it out to the right, then invokes the callback and deactivates the panel.
 * ManageStart must run before the other members, because it binds the child references by name and
 * records the children already under each objective image, so that Clear later destroys only
 * children added afterwards. SetObjectiveCount clears those added children and shifts the
 * objectives parent horizontally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStartObjectivesPanel : MonoBehaviour, IManageStart
{
	public static UIStartObjectivesPanel instance;
	[HideInInspector]
	public RectTransform objectiveParent;
	public RectTransform[] objectiveRect;
	public List<Image> StartObjectivesImagesUI = new List<Image>();
	public List<TextMesh> StartObjectivesTextsUI = new List<TextMesh>();
	private bool referance;

	public void Show(Action cb)
	{
		gameObject.SetActive(true);
		StartCoroutine(ShowAndHide(cb));
	}

	

	private IEnumerator ShowAndHide(Action cb)
	{
		// The panel starts off-screen at x = -1000, while y and z keep their current values.
		Vector3 startPos = transform.localPosition;
		startPos.x = -1000;
		transform.localPosition = startPos;
		yield return new WaitForSeconds(0.5f);

		Audio.instance.playSound("SwishIn", 0.05f);
		float startTime = Time.time;
		float normalize = 0;
		Vector3 tilt = new Vector3(10, 0, 0);
		float speed = 0.4f;
		float tiltSpeed = 0.1f;
		bool playsound = false;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / (speed);
			normalize = normalize > 1 ? 1 : normalize;

			// Over 0.4 s the panel moves to (10,0,0), slightly past centre, and plays the
			// announcement sound once it passes halfway.
			transform.localPosition = Vector3.Lerp(startPos, tilt, normalize);
			if(normalize > 0.5f && !playsound)
			{
				playsound = true;
				Audio.instance.playSound("ObjectiveAnouncment", 0.05f);
			}
			yield return null;
		}

		startTime = Time.time;
		normalize = 0;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / (tiltSpeed);
			normalize = normalize > 1 ? 1 : normalize;
			transform.localPosition = Vector3.Lerp(tilt, Vector3.zero, normalize);

			yield return null;
		}

		// The panel holds at centre for 1 s, then dips to (-10,0,0) in 0.1 s.
		yield return new WaitForSeconds(1);
		Audio.instance.playSound("SwishIn", 0.05f);
		startTime = Time.time;
		normalize = 0;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / (tiltSpeed);
			normalize = normalize > 1 ? 1 : normalize;
			transform.localPosition = Vector3.Lerp(Vector3.zero, -tilt, normalize);
			yield return null;
		}

		startTime = Time.time;
		normalize = 0;
		while (normalize < 1)
		{
			normalize = (Time.time - startTime) / (speed);
			normalize = normalize > 1 ? 1 : normalize;
			// -startPos mirrors the entry, so the panel leaves at x = +1000 with y and z negated.
			transform.localPosition = Vector3.Lerp(-tilt, -startPos, normalize);
			yield return null;
		}

		// The callback may be null, and it fires before the panel is deactivated.
		if (cb!=null)
		{
			cb();
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Holds the children present when ManageStart ran; Clear never destroys these.
	/// </summary>
	private List<GameObject> ignore = new List<GameObject>();  
	private void Clear()
	{
		// Each image's children are copied into a list first, then every one of them not in ignore
		// is destroyed.
		for (int i = 0; i < StartObjectivesImagesUI.Count; i++)
		{
			List<GameObject> existing = new List<GameObject>();
			for (int e = StartObjectivesImagesUI[i].transform.childCount - 1; e >= 0; e--)
			{
				existing.Add(StartObjectivesImagesUI[i].transform.GetChild(e).gameObject);
			}
			foreach (GameObject trans in existing)
			{
				if (trans != null && !ignore.Contains(trans))
				{
					Destroy(trans);
				}
			}
		}
	}

	public void ManageStart()
	{
		SetReferance();
		instance = this;

		for (int i = 0; i < StartObjectivesImagesUI.Count; i++)
		{
			for (int e = StartObjectivesImagesUI[i].transform.childCount - 1; e >= 0; e--)
			{
				ignore.Add(StartObjectivesImagesUI[i].transform.GetChild(e).gameObject);
			}
		}
	}

	public void SetObjectiveCount(int count)
	{
		Clear();
		float OffsetX = 0;
		// Counts 1 and 3 shift the parent 35 units right; any other count, including 2 and 4,
		// places it at x = 0.
		if(count == 3)
		{
			OffsetX = 35;
		}
		if (count == 1)
		{
			OffsetX = 35;
		}
		objectiveParent.transform.localPosition = new Vector3(OffsetX, 0f, 0f);
	}

	/// <summary>
	/// Returns this panel's priority to IManageStart callers, which is always 0.
	/// </summary>
	public int Priority()
	{
		return 0;
	}

	private void SetReferance()
	{
		// Runs only once, so later calls keep the references found the first time.
		if (referance)
		{
			return;
		}

		referance = true;
		objectiveRect = new RectTransform[2];
		// Replaces any lists assigned in the inspector with four empty slots; a slot stays null
		// when no child has the matching name.
		StartObjectivesImagesUI = new List<Image> { null, null, null, null };
		StartObjectivesTextsUI = new List<TextMesh> { null, null, null, null };

		// Passing true includes inactive children, and the panel's own transform is in the list
		// too.
		Transform[] list = GetComponentsInChildren<Transform>(true);
		foreach (var item in list)
		{
			// Objective1 and Objective2 each fill both an objectiveRect entry and an image slot.
			if (item.name.Equals("Objective1"))
			{
				objectiveRect[0] = item.GetComponent<RectTransform>();
			}
			if (item.name.Equals("Objective2"))
			{
				objectiveRect[1] = item.GetComponent<RectTransform>();
			}

			if (item.name.Equals("Objective1"))
			{
				StartObjectivesImagesUI[0] = item.GetComponent<Image>();
			}
			if (item.name.Equals("Objective2"))
			{
				StartObjectivesImagesUI[1] = item.GetComponent<Image>();
			}
			if (item.name.Equals("Objective3"))
			{
				StartObjectivesImagesUI[2] = item.GetComponent<Image>();
			}
			if (item.name.Equals("Objective4"))
			{
				StartObjectivesImagesUI[3] = item.GetComponent<Image>();
			}

			if (item.name.Equals("Text - ObjectiveCount1"))
			{
				StartObjectivesTextsUI[0] = item.GetComponent<TextMesh>();
			}
			if (item.name.Equals("Text - ObjectiveCount2"))
			{
				StartObjectivesTextsUI[1] = item.GetComponent<TextMesh>();
			}
			if (item.name.Equals("Text - ObjectiveCount3"))
			{
				StartObjectivesTextsUI[2] = item.GetComponent<TextMesh>();
			}
			if (item.name.Equals("Text - ObjectiveCount4"))
			{
				StartObjectivesTextsUI[3] = item.GetComponent<TextMesh>();
			}

			if (item.name.Equals("Objectives - Panel"))
			{
				objectiveParent = item.GetComponent<RectTransform>();
			}
		}
	}
}
