using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A shop item that may hold other items: a pack lists item ids with counts and an optional
/// discount. A plain item has no contents and is not a pack.
/// </summary>
[System.Serializable]
public class PackItem : Item
{
	public float discount;

	Dictionary<int, int> mPackContent = new Dictionary<int, int>();

	public bool isPack
	{
		get { return mPackContent.Count > 0; }
	}

	public bool isValidDiscount
	{
		get { return discount > 0f && discount < 100f; }
	}

	/// <summary>
	/// Only visible items fit; a pack fits only when a pack is asked for, a plain item only when
	/// it is not.
	/// </summary>
	public bool IsFit(bool needPack)
	{
		if (!visible)
			return false;
		return isPack == needPack;
	}

	public override void ParseData(JSONNode data)
	{
		base.ParseData(data);

		discount = data["discount"].AsFloat;

		mPackContent.Clear();
		JSONNode content = data["packItems"];
		for (int i = 0; i < content.Count; i++)
		{
			int itemId = content[i]["id"].AsInt;
			int count = content[i]["count"].AsInt;
			if (itemId == 0 || count < 1)
				continue;

			int had;
			mPackContent.TryGetValue(itemId, out had);
			mPackContent[itemId] = had + count;
		}
	}

	/// <summary>
	/// Item to count; ids the shop does not know are left out.
	/// </summary>
	public Dictionary<Item, int> GetAllPackItems()
	{
		Dictionary<Item, int> result = new Dictionary<Item, int>();
		foreach (KeyValuePair<int, int> pair in mPackContent)
		{
			Item item = Shop.Instance.GetItemById(pair.Key);
			if (item != null)
				result[item] = pair.Value;
		}
		return result;
	}

	public UserResource[] GetAllPackItemsAsResources()
	{
		List<UserResource> result = new List<UserResource>();
		foreach (KeyValuePair<Item, int> pair in GetAllPackItems())
		{
			result.Add(UserResource.CreateItemResource(pair.Key.id, pair.Value));
		}
		return result.ToArray();
	}

	/// <summary>
	/// Sum of the contained items' own prices, each times its count.
	/// </summary>
	public void GetAllPackItemsPrice(out int gold, out int silver)
	{
		gold = 0;
		silver = 0;
		foreach (KeyValuePair<Item, int> pair in GetAllPackItems())
		{
			gold += pair.Key.goldPrice * pair.Value;
			silver += pair.Key.silverPrice * pair.Value;
		}
	}
}
