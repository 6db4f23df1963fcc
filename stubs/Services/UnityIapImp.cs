// Stands in for the Unity IAP billing wrapper. Every purchase answers unpaid: BuyProductID logs the
// request and grants nothing. Only tests may set TestPaid; then the purchase is confirmed through
// IAPMobile.instance.OnItemPurchased(id), the project's own confirmation path.
using System;
using System.Reflection;
using UnityEngine;

public class UnityIapImp
{
	public static readonly UnityIapImp instance = new UnityIapImp();

	/// <summary>For tests only: when true, a purchase is confirmed as paid.</summary>
	public static bool TestPaid;

	public void BuyProductID(string productId)
	{
		if (!TestPaid)
		{
			Debug.Log("[IAP] BuyProductID " + productId + ": not paid");
			return;
		}
		Debug.Log("[IAP] BuyProductID " + productId + ": paid (test)");
		Type iap = null;
		foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			if ((iap = a.GetType("IAPMobile")) != null) break;
		const BindingFlags S = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
		object target = iap?.GetField("instance", S)?.GetValue(null) ?? iap?.GetProperty("instance", S)?.GetValue(null);
		if (target == null) { Debug.LogError("[IAP] no IAPMobile.instance to confirm " + productId); return; }
		iap.GetMethod("OnItemPurchased", new[] { typeof(string) }).Invoke(target, new object[] { productId });
	}
}
