using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The list of achievements from the server ("getAchivements"). Each has four levels: limits[i]
/// is the progress that reaches level i + 1 and bonuses[i] its reward ("s100" silver, "g5" gold).
/// Daily achievements start again when their period ends.
/// </summary>
public class Achievements : Singleton<Achievements>, IDataContainer
{
	public enum E_AchievementPeriod
	{
		always,
		daily
	}

	public class Data
	{
		public int id;
		public string mname;
		public string fname;
		public string description;
		public string[] bonuses;
		public int[] limits;
		public E_AchievementPeriod period;
		public bool visible;
		private float mEndRealTime;

		/// <summary>
		/// Whole seconds left in a daily period; 0 when none runs.
		/// </summary>
		public int currentEndTime
		{
			get { return Mathf.Max(0, Mathf.CeilToInt(mEndRealTime - Time.realtimeSinceStartup)); }
		}

		/// <summary>
		/// { "id", "mname", "fname", "description", "bonuses": ["s100", ...], "limits": [10, ...],
		///   "period": "always" | "daily", "visible": true, "endIn": seconds }.
		/// </summary>
		public static Data Parse(JSONNode json)
		{
			Data data = new Data();
			data.id = json["id"].AsInt;
			data.mname = json["mname"].Value;
			data.fname = json["fname"].Value;
			data.description = json["description"].Value;

			JSONArray bonuses = json["bonuses"].AsArray;
			data.bonuses = new string[bonuses != null ? bonuses.Count : 0];
			for (int i = 0; i < data.bonuses.Length; i++)
			{
				data.bonuses[i] = bonuses[i].Value;
			}
			data.limits = JsonUtils.ToIntArray(json["limits"]);

			data.period = json["period"].Value == "daily" ? E_AchievementPeriod.daily : E_AchievementPeriod.always;
			data.visible = !JsonUtils.HasKey(json, "visible") || json["visible"].AsBool;
			data.mEndRealTime = Time.realtimeSinceStartup + json["endIn"].AsInt;
			return data;
		}
	}

	private List<Data> mAchievements = new List<Data>();

	public void ParseAchievements(JSONNode json)
	{
		mAchievements.Clear();
		for (int i = 0; i < json.Count; i++)
		{
			mAchievements.Add(Data.Parse(json[i]));
		}
	}

	public IEnumerable<Data> IterateAllAchievements()
	{
		return mAchievements;
	}

	public Data FindAchievementById(int id)
	{
		return mAchievements.Find(a => a.id == id);
	}

	public void Reset()
	{
		mAchievements.Clear();
	}
}
