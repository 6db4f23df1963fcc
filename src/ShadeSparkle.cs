/*
 * A sparkle on a map button (the piggy bank level button): while enabled it flashes now and then,
 * growing from nothing to full size and back.
 */
using System.Collections;
using UnityEngine;

public class ShadeSparkle : MonoBehaviour
{
	Vector3 startScale;

	private void Awake()
	{
		startScale = transform.localScale;
	}

	private void OnEnable()
	{
		StartCoroutine(SparkleC());
	}

	IEnumerator SparkleC()
	{
		while (true)
		{
			transform.localScale = Vector3.zero;
			yield return new WaitForSeconds(Random.Range(0.5f, 2f));
			float startTime = Time.time;
			float normalize = 0;
			while (normalize < 1)
			{
				normalize = (Time.time - startTime) / 0.6f;
				normalize = normalize > 1 ? 1 : normalize;
				transform.localScale = startScale * Mathf.Sin(normalize * Mathf.PI);
				yield return null;
			}
		}
	}
}
