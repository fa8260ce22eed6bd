using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One player's achievement progress: per achievement the progress count, the levels (stars, 0 to
/// 4) reached and the level rewards already taken. A reached level whose reward is not taken is
/// a pending reward.
/// </summary>
public class AchievementsProgress
{
	class Entry
	{
		public int progress;
		public int level;
		public int rewarded;
	}

	private Dictionary<int, Entry> mEntries = new Dictionary<int, Entry>();

	public event System.Action OnUpdate;

	Entry Get(int id)
	{
		Entry entry;
		if (!mEntries.TryGetValue(id, out entry))
		{
			entry = new Entry();
			mEntries.Add(id, entry);
		}
		return entry;
	}

	/// <summary>
	/// "achivements" of the player data: [ { "id", "progress", "level", "rewarded" }, ... ].
	/// </summary>
	public void Parse(JSONNode json)
	{
		mEntries.Clear();
		for (int i = 0; i < json.Count; i++)
		{
			ParseEntry(json[i]);
		}
		SaveCalls.Call(OnUpdate);
	}

	void ParseEntry(JSONNode json)
	{
		Entry entry = Get(json["id"].AsInt);
		entry.progress = json["progress"].AsInt;
		entry.level = json["level"].AsInt;
		entry.rewarded = JsonUtils.HasKey(json, "rewarded") ? json["rewarded"].AsInt : entry.level;
	}

	/// <summary>
	/// Progress updates sent beside a reply: { "achievements": [ entries as in Parse ] }.
	/// </summary>
	public void ParseExtraData(JSONNode data)
	{
		if (!JsonUtils.HasKey(data, "achievements"))
		{
			return;
		}
		JSONNode list = data["achievements"];
		for (int i = 0; i < list.Count; i++)
		{
			ParseEntry(list[i]);
		}
		SaveCalls.Call(OnUpdate);
	}

	/// <summary>
	/// An "AchieveBonus" event: { "id", "level" } — that level is reached and its reward waits.
	/// </summary>
	public void OnAchievementBonusEvent(JSONNode data)
	{
		Entry entry = Get(data["id"].AsInt);
		int level = data["level"].AsInt;
		if (level > entry.level)
		{
			entry.level = level;
		}
		SaveCalls.Call(OnUpdate);
	}

	public int GetAchievementLevel(int id)
	{
		Entry entry;
		return mEntries.TryGetValue(id, out entry) ? entry.level : 0;
	}

	public int GetAchievementProgress(int id)
	{
		Entry entry;
		return mEntries.TryGetValue(id, out entry) ? entry.progress : 0;
	}

	public bool HasReward(int id)
	{
		Entry entry;
		return mEntries.TryGetValue(id, out entry) && entry.rewarded < entry.level;
	}

	/// <summary>
	/// The level (one-based) of the oldest pending reward, or 0 when none waits.
	/// </summary>
	public int GetActiveReward(int id)
	{
		return HasReward(id) ? mEntries[id].rewarded + 1 : 0;
	}

	/// <summary>
	/// Takes the oldest pending reward: the server is asked for it and it counts as taken. False
	/// when there was none.
	/// </summary>
	public bool RewardReceived(int id)
	{
		if (!HasReward(id))
		{
			return false;
		}
		Entry entry = mEntries[id];
		entry.rewarded++;
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveAchievementBonus, null, id);
		SaveCalls.Call(OnUpdate);
		return true;
	}
}
