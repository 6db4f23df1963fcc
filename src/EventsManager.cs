/*
 * Gives each map event its current window. Every event runs in weekly windows: the id is the week
 * number since the unix epoch, the event is open for the whole week, and it ends when the week
 * does.
 */
using System.Collections.Generic;

public class EventsManager
{
	private const int WeekSeconds = 7 * 86400;

	public class EventTime
	{
		private int eventId;
		private int endTimeStamp;

		public EventTime(int eventId, int endTimeStamp)
		{
			this.eventId = eventId;
			this.endTimeStamp = endTimeStamp;
		}

		public int GetEventId()
		{
			return eventId;
		}

		public bool GetIsEventOpen()
		{
			return GetSecondsToEnd() > 0;
		}

		public int GetSecondsToEnd()
		{
			return endTimeStamp - AnalyticsHandler.GetTimeStamp();
		}
	}

	public static Dictionary<Common.EGAME_MODE, EventTime> GetEventsTimes()
	{
		int week = AnalyticsHandler.GetTimeStamp() / WeekSeconds;
		var times = new Dictionary<Common.EGAME_MODE, EventTime>();
		foreach (Common.EGAME_MODE mode in System.Enum.GetValues(typeof(Common.EGAME_MODE)))
		{
			times.Add(mode, new EventTime(week, (week + 1) * WeekSeconds));
		}
		return times;
	}

	public static string SecondsToStrings(int seconds)
	{
		int days = seconds / 86400;
		int hours = seconds % 86400 / 3600;
		int minutes = seconds % 3600 / 60;
		int secs = seconds % 60;
		if (days > 0)
		{
			return days + "d " + hours.ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
		}
		return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
	}
}
