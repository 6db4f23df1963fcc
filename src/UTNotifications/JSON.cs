/*
 * Static entry point that forwards string parsing to JSONNode.Parse unchanged.
 */
namespace UTNotifications
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
}
