/*
 * Picks the level files an event map plays: count different level numbers from minLevel up to the
 * last shipped level file, in an order drawn from seed, so the same seed (the same event) always
 * gives the same levels. When fewer files are shipped than asked for, the drawn list repeats.
 */
using System.Collections.Generic;

public class RandomLevelsNumbers
{
	public static List<int> GetLevelsNumbers(int count, int seed, int minLevel)
	{
		List<int> pool = new List<int>();
		for (int level = minLevel; level <= MapPositioner.MaxLevelAvialable(); level++)
		{
			pool.Add(level);
		}

		System.Random random = new System.Random(seed);
		List<int> drawn = new List<int>();
		while (pool.Count > 0)
		{
			int index = random.Next(pool.Count);
			drawn.Add(pool[index]);
			pool.RemoveAt(index);
		}

		List<int> levels = new List<int>();
		for (int i = 0; i < count && drawn.Count > 0; i++)
		{
			levels.Add(drawn[i % drawn.Count]);
		}
		return levels;
	}
}
