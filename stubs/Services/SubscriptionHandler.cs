// Stands in for the billing SDK's subscription offer panel. It is never shown: when the scene has
// none, instance makes an inactive one, so callers that check whether it is open see "closed".
using UnityEngine;

public class SubscriptionHandler : MonoBehaviour
{
	static SubscriptionHandler s_Instance;

	public static SubscriptionHandler instance
	{
		get
		{
			if (s_Instance == null)
			{
				var go = new GameObject("SubscriptionHandler");
				go.SetActive(false);
				s_Instance = go.AddComponent<SubscriptionHandler>();
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		s_Instance = this;
	}
}
