using System.Collections.Generic;

/// <summary>
/// One element of a shop config: its tag name, its text and attributes as named strings, and its
/// child elements in order.
/// </summary>
public class ItemResourceData
{
	public readonly string name;

	private readonly Dictionary<string, string> mStrings = new Dictionary<string, string>();
	private readonly List<ItemResourceData> mChilds = new List<ItemResourceData>();

	public ItemResourceData(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// The element's own text, stored under its own name.
	/// </summary>
	public string value
	{
		get { return this[name]; }
	}

	/// <summary>
	/// An attribute or text by name; failing that, the text of the first child of that name; else
	/// null.
	/// </summary>
	public string this[string key]
	{
		get
		{
			string result;
			if (mStrings.TryGetValue(key, out result))
			{
				return result;
			}
			foreach (ItemResourceData child in mChilds)
			{
				if (child.name == key)
				{
					return child.value;
				}
			}
			return null;
		}
	}

	public void AddString(string key, string value)
	{
		mStrings[key] = value;
	}

	public void AddObject(ItemResourceData child)
	{
		mChilds.Add(child);
	}

	public IEnumerable<ItemResourceData> IterateChilds()
	{
		return mChilds;
	}
}
