/*
 * An animated character on a rescue bubble. It idles with random sad animations until FallDown
 * detaches it from the bubble. It then loops happy animations and drops on a parachute to a random
 * point below the shooter before destroying itself. A shared count raises each new faller's
 * sorting order.
 */
using System.Collections;
using UnityEngine;

namespace BubbleShooter
{
	public class RescueChar : MonoBehaviour
	{
		private Animator RescueCharAnimation;

		private bool falldown;

		private Transform parachute;

		/// <summary>
		/// Static across characters, and Awake resets it, so the stacking order counts only fallers
		/// since the last character was created.
		/// </summary>
		private static int orderCount;

		private void Awake()
		{
			RescueCharAnimation = GetComponentInChildren<Animator>();
			orderCount = 0;
		}

		private void Start()
		{
			StartCoroutine(RunSadAnim());
			parachute = base.transform.Find("char").Find("Parachut");
		}

		public void FallDown()
		{
			if (!falldown)
			{
				falldown = true;
				base.transform.SetParent(null);
				StartCoroutine(RunHappyAnim());
				StartCoroutine(FallDownC());
			}
		}

		/// <summary>
		/// Waits 0–3 s, plays a sad animation, waits 3–6 s more and starts a fresh copy of itself;
		/// the chain ends once falldown is set.
		/// </summary>
		private IEnumerator RunSadAnim()
		{
			yield return new WaitForSeconds(Random.Range(0f, 3f));
			string[] anims = new string[2] { "sad_idle_1", "sad_idle_2" };
			if (!falldown)
			{
				RescueCharAnimation.Play(anims[Random.Range(0, anims.Length)]);
				yield return new WaitForSeconds(Random.Range(3f, 6f));
				StartCoroutine(RunSadAnim());
			}
		}

		/// <summary>
		/// Never stops itself; it runs until the object is destroyed at the end of FallDownC, which
		/// ends its coroutines.
		/// </summary>
		private IEnumerator RunHappyAnim()
		{
			string[] anims = new string[2] { "happy_idle_1", "happy_idle_2" };
			RescueCharAnimation.Play(anims[Random.Range(0, anims.Length)]);
			yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
			StartCoroutine(RunHappyAnim());
		}

		private IEnumerator FallDownC()
		{
			// The target is five ball radii below the shooting position and up to four radii to
			// either side.
			float range = 4f * GameGrid.instance.BallRadius;
			float height = -5f * GameGrid.instance.BallRadius;
			Vector3 endPos = PlayerHandler.instance.ShootingBallPos.position + new Vector3(Random.Range(0f - range, range), height, 0f);
			Vector3 startPos = transform.position;
			Vector3 parachuteScale = parachute.transform.localScale;
			parachute.transform.localScale = Vector3.zero;
			parachute.gameObject.SetActive(true);
			float startTime = Time.time;
			float normalize = 0f;
			float duration = Random.Range(1.5f, 2f);
			orderCount++;
			SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>(true);
			foreach (SpriteRenderer sprite in sprites)
			{
				// Example: the third character to fall adds 30 to each sprite's order, so it draws
				// above the first two.
				sprite.sortingOrder += 10 * orderCount;
			}
			while (normalize < 1f)
			{
				normalize = (Time.time - startTime) / duration;
				transform.position = Vector3.Lerp(startPos, endPos, normalize);
				// The parachute opens over the first 10% of the fall and closes over the last 10%;
				// at normalize 0.95 it is half size.
				if (normalize < 0.1f)
				{
					parachute.transform.localScale = Vector3.Lerp(Vector3.zero, parachuteScale, normalize * 10f);
				}
				if (normalize > 0.9f)
				{
					parachute.transform.localScale = Vector3.Lerp(parachuteScale, Vector3.zero, (normalize - 0.9f) * 10f);
				}
				yield return null;
			}
			Destroy(base.gameObject);
		}
	}
}
