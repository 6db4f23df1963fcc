// Stands in for the JSON node class bundled with the UTNotifications plugin (UTNotifications.JSONNode),
// which src/UTNotifications/JSON.cs forwards to. It parses with the SimpleJSON stand-in and holds the result.
namespace UTNotifications
{
	public class JSONNode
	{
		public SimpleJSON.JSONNode Node;

		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode { Node = SimpleJSON.JSONNode.Parse(aJSON) };
		}
	}
}
