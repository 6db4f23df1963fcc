// Stands in for the Unity engine's WWWForm: the text fields of a form, sent by UnityWebRequest.Post
// as application/x-www-form-urlencoded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}
	}
}
