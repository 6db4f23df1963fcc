/*
 * Flies coins to the coins counter. Show clones the hidden "Image - Coin" child once per coin (at
 * most ten), sends the clones one after another from a start position to a target on a bent path
 * and, once the last one lands, clears lastDelta and calls onDone (which writes the new total).
 * lastDelta holds coins already added to "cur" but not yet flown in: GameOverPanel sets it when a
 * level pays coins, Common shows the total without them, and the map's copy of this component flies
 * them in when the map starts.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpinnigCoinsAnim : MonoBehaviour
{
	public static SpinnigCoinsAnim instance;

	public static int lastDelta;

	private const int maxCoins = 10;

	public GameObject CoinTemplate;

	private void Awake()
	{
		instance = this;
		Transform coin = transform.Find("Image - Coin");
		if (coin != null)
		{
			CoinTemplate = coin.gameObject;
			CoinTemplate.SetActive(false);
		}
	}

	private void Start()
	{
		if (lastDelta > 0 && Common.instance != null)
		{
			Common.instance.RefreshCurrency(lastDelta);
		}
	}

	/// <summary>
	/// parent is where the coins are made; null means under this object.
	/// </summary>
	public void Show(int amount, Vector3 startPosition, Vector3 targetPosition, Action onDone, Transform parent)
	{
		StartCoroutine(ShowC(Mathf.Clamp(amount, 1, maxCoins), startPosition, targetPosition, onDone, parent == null ? transform : parent));
	}

	private IEnumerator ShowC(int coins, Vector3 startPosition, Vector3 targetPosition, Action onDone, Transform parent)
	{
		int landed = 0;
		for (int i = 0; i < coins; i++)
		{
			GameObject coin = Instantiate(CoinTemplate);
			coin.transform.SetParent(parent);
			coin.transform.localScale = CoinTemplate.transform.localScale;
			coin.transform.position = startPosition;
			coin.SetActive(true);
			StartCoroutine(FlyC(coin, startPosition, targetPosition, () => landed++));
			yield return new WaitForSeconds(0.05f);
		}
		while (landed < coins)
		{
			yield return null;
		}
		Audio.instance.playSound("coins_pop", 0.05f);
		lastDelta = 0;
		if (onDone != null)
		{
			onDone();
		}
	}

	private IEnumerator FlyC(GameObject coin, Vector3 startPos, Vector3 endPos, Action onLanded)
	{
		float distance = Vector3.Distance(endPos, startPos);
		Vector3 delta = (endPos - startPos).normalized;
		Vector3 deltaFlip = new Vector2(-delta.y, delta.x);
		deltaFlip *= startPos.x > 0 ? -1 : 1;
		deltaFlip *= distance * 0.15f;
		float startTime = Time.time;
		float normalize = 0;
		while (normalize < 1f)
		{
			normalize = Mathf.Min(1f, (Time.time - startTime) / 0.5f);
			Vector3 pos = Vector3.Lerp(startPos, endPos, normalize * normalize);
			pos += deltaFlip * Mathf.Sin(normalize * Mathf.PI);
			coin.transform.position = pos;
			yield return null;
		}
		Destroy(coin);
		onLanded();
	}
}
