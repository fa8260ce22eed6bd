using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The daily bonus: a reward for each day in a row the player comes back (from the game
/// parameters' "dailyBonuses"), and where the player is in that row (from the "DailyBonus" event).
/// </summary>
public class DailyBonus : Singleton<DailyBonus>, IDataContainer
{
	public struct DayReward_t
	{
		public int tickets;
		public int gold;
	}

	private List<DayReward_t> mDays = new List<DayReward_t>();

	/// <summary>
	/// Index of the current day in the row; -1 while no daily bonus runs.
	/// </summary>
	public int days { get; private set; }

	/// <summary>
	/// The current day's bonus can be taken.
	/// </summary>
	public bool isCompleted { get; private set; }

	/// <summary>
	/// Set when a day's bonus becomes takeable; the city shows the daily bonus window once for it.
	/// </summary>
	public bool showWindow;

	public DailyBonus()
	{
		Reset();
	}

	/// <summary>
	/// [ { "tickets": 5, "gold": 0 }, ... ], one entry a day.
	/// </summary>
	public void ParseDays(JSONNode json)
	{
		mDays.Clear();
		for (int i = 0; i < json.Count; i++)
		{
			DayReward_t reward = new DayReward_t();
			reward.tickets = json[i]["tickets"].AsInt;
			reward.gold = json[i]["gold"].AsInt;
			mDays.Add(reward);
		}
	}

	/// <summary>
	/// The "DailyBonus" event's data: { "day": index in the row, "state", "endIn" }.
	/// </summary>
	public void Parse(JSONNode data, bool completed)
	{
		days = data["day"].AsInt;
		showWindow |= completed && !isCompleted;
		isCompleted = completed;
	}

	/// <summary>
	/// Days past the end of the list get the last day's reward.
	/// </summary>
	public DayReward_t GetDayReward(int dayIndex)
	{
		if (mDays.Count == 0)
		{
			return new DayReward_t();
		}
		return mDays[Mathf.Clamp(dayIndex, 0, mDays.Count - 1)];
	}

	public DayReward_t GetActiveDayReward()
	{
		return GetDayReward(days);
	}

	public void Reset()
	{
		days = -1;
		isCompleted = false;
		showWindow = false;
	}
}
