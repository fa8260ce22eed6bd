using System.Collections.Generic;

public static class DictionaryHelper
{
	/// <summary>
	/// A new dictionary with the keys of both. On a key held by both, the first one's value wins
	/// when firstWins is set, else the second one's.
	/// </summary>
	public static Dictionary<TKey, TValue> Union<TKey, TValue>(IDictionary<TKey, TValue> first,
		IDictionary<TKey, TValue> second, bool firstWins)
	{
		var result = new Dictionary<TKey, TValue>();
		if (second != null)
			foreach (var kv in second) result[kv.Key] = kv.Value;
		if (first != null)
			foreach (var kv in first)
				if (firstWins || !result.ContainsKey(kv.Key)) result[kv.Key] = kv.Value;
		return result;
	}
}
