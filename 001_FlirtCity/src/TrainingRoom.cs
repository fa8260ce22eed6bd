using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The trainings of the training room (getSkillImprovements): for each skill, how much a training
/// adds and what it costs in silver, gold and tickets. Skill ids 1 to 3 are Beauty, Intelligence
/// and Style.
/// </summary>
public class TrainingRoom : Singleton<TrainingRoom>, IDataContainer
{
	public class Data
	{
		public int id;
		public int skillId;
		public int improveVal;
		public int priceSilver;
		public int priceGold;
		public int priceTicket;

		public static Data Parse(JSONNode json)
		{
			Data data = new Data();
			data.id = json["id"].AsInt;
			data.skillId = json["skillId"].AsInt;
			data.improveVal = json["improveVal"].AsInt;
			data.priceSilver = json["priceSilver"].AsInt;
			data.priceGold = json["priceGold"].AsInt;
			data.priceTicket = json["priceTicket"].AsInt;
			return data;
		}

		/// <summary>
		/// The player has the silver and gold; tickets are needed only when no gold is paid.
		/// </summary>
		public bool CanTrain()
		{
			User user = Singleton<User>.instance;
			if (user.coin < priceSilver || user.gold < priceGold)
				return false;
			return priceGold > 0 || user.tickets >= priceTicket;
		}
	}

	private List<Data> mTrainings = new List<Data>();

	public event Action OnDataUpdated;

	/// <summary>
	/// The body is an array of trainings.
	/// </summary>
	public void Parse(JSONNode json)
	{
		mTrainings.Clear();
		if (json != null)
		{
			for (int i = 0; i < json.Count; i++)
				mTrainings.Add(Data.Parse(json[i]));
		}
		SaveCalls.Call(OnDataUpdated);
	}

	public void Reset()
	{
		mTrainings.Clear();
	}
}
