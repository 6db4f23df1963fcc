// Stands in for the billing SDK's subscription status. No subscription is ever active (billing
// always answers unpaid).
using UnityEngine;

public class SubscriptionState
{
	readonly string id;

	SubscriptionState(string id) { this.id = id; }

	public static SubscriptionState Load(string id)
	{
		Debug.Log("[IAP] SubscriptionState " + id + ": not active");
		return new SubscriptionState(id);
	}

	public bool GetIsActive() => false;
}
