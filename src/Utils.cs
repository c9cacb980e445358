using System;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game scripts.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Suppositions are the negative cell states.
	/// </summary>
	public static bool isSupposition(GameEngine.CellState state)
	{
		return (int)state < 0;
	}

	/// <summary>
	/// The binomial coefficient "n choose k"; e.g. binomial(3, 1) is 3.
	/// </summary>
	public static int binomial(int n, int k)
	{
		int result = 1;
		for (int i = 1; i <= k; i++)
		{
			result = result * (n - k + i) / i;
		}
		return result;
	}

	/// <summary>
	/// Maps value from the range from..to onto 0..1; e.g. linearMap(25, 0, 100) is 0.25.
	/// </summary>
	public static float linearMap(float value, float from, float to)
	{
		return (value - from) / (to - from);
	}

	/// <summary>
	/// Seconds as minutes and seconds; e.g. 65 gives "01:05".
	/// </summary>
	public static string timeFormat(int time)
	{
		return string.Format("{0:00}:{1:00}", time / 60, time % 60);
	}

	private const string randomChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

	public static string randomString(int length)
	{
		char[] chars = new char[length];
		for (int i = 0; i < length; i++)
		{
			chars[i] = randomChars[UnityEngine.Random.Range(0, randomChars.Length)];
		}
		return new string(chars);
	}

	/// <summary>
	/// Seconds since 1 January 1970 (UTC).
	/// </summary>
	public static int timestamp()
	{
		return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}
}
