/*
 * Queue of the map's popups, shown one at a time. An action returns true when it opened a popup;
 * that popup calls Next when it closes. An action that shows nothing returns false and the next one
 * runs at once.
 */
using System;
using System.Collections.Generic;

public static class GameActionManager
{
	public static Queue<Func<bool>> actions = new Queue<Func<bool>>();

	public static void Add(Func<bool> action)
	{
		actions.Enqueue(action);
	}

	public static void Next()
	{
		while (actions.Count > 0)
		{
			if (actions.Dequeue()())
			{
				return;
			}
		}
	}
}
