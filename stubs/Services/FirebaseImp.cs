// Stands in for the Firebase Analytics wrapper. Nothing is sent: each call is logged.
using UnityEngine;

public class FirebaseImp
{
	public static readonly FirebaseImp instance = new FirebaseImp();

	public void LogEvent(string name, string parameter = null, double value = 0)
	{
		Debug.Log("[Firebase] LogEvent " + name + (parameter != null ? " " + parameter + "=" + value.ToString(System.Globalization.CultureInfo.InvariantCulture) : ""));
	}

	public void SetUserProperty(string name, string value)
	{
		Debug.Log("[Firebase] SetUserProperty " + name + "=" + value);
	}

	public void DenyNewValues()
	{
		Debug.Log("[Firebase] DenyNewValues");
	}
}
