// Stands in for the UTNotifications plugin's Manager (local notifications). Nothing is scheduled on
// a device: each call is logged.
using UnityEngine;

namespace UTNotifications
{
	public class Manager
	{
		static Manager s_Instance;

		public static Manager Instance => s_Instance ?? (s_Instance = new Manager());

		public bool Initialize(bool willHandleReceivedNotifications)
		{
			Debug.Log("[Notifications] Initialize(" + willHandleReceivedNotifications + ")");
			return true;
		}

		public void ScheduleNotification(int delayTimeSeconds, string title, string text, int badgeCount)
		{
			Debug.Log("[Notifications] ScheduleNotification in " + delayTimeSeconds + " s: \"" + title + "\" \"" + text + "\" badge " + badgeCount);
		}
	}
}
