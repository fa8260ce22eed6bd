using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Variants of the A/B tests the server put the player in (getABTests): test name to variant
/// number. A test the server did not name gives variant 0.
/// </summary>
public class ABTests
{
	public enum E_TestTypes
	{
		SOCIAL_WINDOW,
	}

	private Dictionary<string, int> mTests = new Dictionary<string, int>();

	public int GetTest(E_TestTypes type)
	{
		int variant;
		mTests.TryGetValue(type.ToString(), out variant);
		return variant;
	}

	/// <summary>
	/// The body is an object of test name to variant.
	/// </summary>
	public void ParseABTests(JSONNode json)
	{
		mTests.Clear();
		JSONClass tests = json == null ? null : json.AsObject;
		if (tests == null)
			return;
		foreach (KeyValuePair<string, JSONNode> pair in tests)
			mTests[pair.Key.ToUpperInvariant()] = pair.Value.AsInt;
	}

	public void Reset()
	{
		mTests.Clear();
	}
}
