// Stands in for the NativeShare plugin (the system share sheet). Nothing is shared: Share() logs
// the subject and text.
using UnityEngine;

public class NativeShare
{
	string subject = "", text = "";

	public NativeShare SetSubject(string subject) { this.subject = subject; return this; }

	public NativeShare SetText(string text) { this.text = text; return this; }

	public void Share()
	{
		Debug.Log("[Share] subject \"" + subject + "\" text \"" + text + "\"");
	}
}
