using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimpleJSON;

/// <summary>
/// Checks and conversions on SimpleJSON nodes that treat a missing node, a null node and the JSON
/// literal null alike.
/// </summary>
public static class JsonUtils
{
	public static JSONClass CreateObject()
	{
		return new JSONClass();
	}

	public static bool IsNull(JSONNode a_node)
	{
		return a_node == null;
	}

	public static bool IsObject(JSONNode a_node)
	{
		return a_node is JSONClass;
	}

	public static bool IsArray(JSONNode a_node)
	{
		return a_node is JSONArray;
	}

	/// <summary>True when a_node is an object with a_key set to a value other than null.</summary>
	public static bool HasKey(JSONNode a_node, string a_key)
	{
		JSONNode value;
		return TryGetValue(a_node, a_key, out value);
	}

	public static bool TryGetValue(JSONNode a_node, string a_key, out JSONNode a_value)
	{
		a_value = null;
		JSONClass obj = a_node as JSONClass;
		if (obj == null || !obj.TryGet(a_key, out a_value))
			return false;
		if (a_value == null)
		{
			a_value = null;
			return false;
		}
		return true;
	}

	/// <summary>The string under a_key, or a_default when there is none.</summary>
	public static string GetValue(JSONNode a_node, string a_key, string a_default)
	{
		JSONNode value;
		return TryGetValue(a_node, a_key, out value) ? value.Value : a_default;
	}

	/// <summary>The items of an array as ints; anything else gives an empty array.</summary>
	public static int[] ToIntArray(JSONNode a_node)
	{
		JSONArray array = a_node as JSONArray;
		if (array == null)
			return new int[0];
		int[] result = new int[array.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = array[i].AsInt;
		return result;
	}

	public static JSONArray ToJson(IEnumerable<int> a_values)
	{
		JSONArray array = new JSONArray();
		if (a_values != null)
		{
			foreach (int v in a_values)
				array.Add(new JSONData(v));
		}
		return array;
	}

	/// <summary>
	/// JSON array text of the items; a_quoted writes each item as a JSON string, otherwise as it
	/// prints (numbers). E.g. {1,2} gives [1,2], or ["1","2"] when quoted.
	/// </summary>
	public static string MakeJsonArray<T>(IEnumerable<T> a_items, bool a_quoted)
	{
		JSONArray array = new JSONArray();
		if (a_items != null)
		{
			foreach (T item in a_items)
			{
				string text = item == null ? null : string.Format(CultureInfo.InvariantCulture, "{0}", item);
				double number;
				if (text == null)
					array.Add(JSONData.CreateNull());
				else if (a_quoted)
					array.Add(new JSONData(text));
				else if (item is bool)
					array.Add(new JSONData((bool)(object)item));
				else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					array.Add(JSONData.CreateNumber(text));
				else
					array.Add(new JSONData(text));
			}
		}
		return array.ToString();
	}
}
