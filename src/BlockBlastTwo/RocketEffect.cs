/*
 * Animates a two-missile rocket. Each time the object is enabled, both missiles slide from the
 * center out to opposite ends, Range apart from the center along the chosen axis. The object then
 * waits one second and deactivates itself, which leaves it inactive for reuse.
 */
using System.Collections;
using UnityEngine;

namespace BlockBlastTwo
{
	public class RocketEffect : MonoBehaviour
	{
		public bool Vertical;
		public float Speed;
		public Transform[] Missles;
		public CounterByReferance Counter;


		[HideInInspector]
		public float WorldSize;
		public float Range = 10f;


		void Awake()
		{
			if (WorldSize == 0)
			{
				// With no size set, the rocket spans 1.2 tiles. The scale divides that size by the
				// first missile sprite's width, so 1.2 / 0.6 gives a scale of 2.
				WorldSize = Board.instance.GetWorldTileSize() * 1.2f;
			}

			float scale = (WorldSize / Missles[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x);

			transform.localScale = Vector3.one * scale;
		}

		public void OnEnable()
		{

			if (Vertical)
			{
				Vector3 pos1 = new Vector3(0f, -Range, 0f);
				Vector3 pos2 = Vector3.zero;
				StartCoroutine(Animate(Missles[0], pos1, pos2));

				Vector3 pos3 = new Vector3(0f, Range, 0f);
				Vector3 pos4 = Vector3.zero;
				StartCoroutine(Animate(Missles[1], pos3, pos4));
			}
			else
			{
				Vector3 pos1 = new Vector3(-Range, 0f, 0f);
				Vector3 pos2 = Vector3.zero;
				StartCoroutine(Animate(Missles[0], pos1, pos2));

				Vector3 pos3 = new Vector3(Range, 0f, 0f);
				Vector3 pos4 = Vector3.zero;
				StartCoroutine(Animate(Missles[1], pos3, pos4));
			}



		}
		/// <summary>
		/// Lerps from source toward target over Speed seconds. The first coroutine to pass a frame
		/// while still under halfway decrements the shared Counter and clears the field, so the
		/// counter drops once per rocket rather than once per missile.
		/// </summary>
		IEnumerator Animate(Transform missle, Vector3 target, Vector3 source)
		{
			float startTime = Time.time;
			float normalize = 0f;

			while (normalize < 1)
			{
				normalize = (Time.time - startTime) / Speed;
				missle.localPosition = Vector3.Lerp(source, target, normalize);

				yield return null;

				if (normalize < 0.5f)
				{
					if (Counter != null)
					{
						Counter.counter--;
						Counter = null;
					}
				}
			}

			yield return new WaitForSeconds(1f);
			gameObject.SetActive(false);

		}

	}
}
