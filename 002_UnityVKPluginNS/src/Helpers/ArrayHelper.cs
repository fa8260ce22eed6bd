using System;
using System.Collections.Generic;

/// <summary>
/// Small helpers over arrays and lists.
/// </summary>
public static class ArrayHelper
{
	static readonly Random sRandom = new Random();

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(this IList<T> list)
	{
		if (list == null) return;
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = sRandom.Next(i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	public static bool Exists<T>(this T[] array, T value)
	{
		return array != null && Array.IndexOf(array, value) >= 0;
	}

	public static bool NullOrEmpty<T>(T[] array)
	{
		return array == null || array.Length == 0;
	}

	/// <summary>
	/// The values of one that other does not hold, in the order of one.
	/// </summary>
	public static T[] Difference<T>(T[] one, T[] other)
	{
		var result = new List<T>();
		if (one == null) return result.ToArray();
		for (int i = 0; i < one.Length; i++)
		{
			if (!Exists(other, one[i])) result.Add(one[i]);
		}
		return result.ToArray();
	}
}
