/*
 * Handles a level-up message: gathers the non-empty bonuses, shows the new-level window with them,
 * then tells level listeners.
 */
using System.Collections.Generic;
using FlirtCity;
using SimpleJSON;
using winSystem;

public static class LevelUpEvents
{
	public static void Parse(JSONNode a_json)
	{
		List<UserResource> list = new List<UserResource>();
		JSONNode bonusJson = a_json["bonus"];
		AddReward(list, bonusJson, "moneyGame", UserResource.EType.Silver);
		AddReward(list, bonusJson, "moneyReal", UserResource.EType.Gold);
		AddReward(list, bonusJson, "tickets", UserResource.EType.Tickets);
		AddReward(list, bonusJson, "energy", UserResource.EType.MaxEnergy);
		int a_level = a_json["level"].AsInt;
		NewLevelInfo message = new NewLevelInfo(a_level, list);
		Singleton<WinManager>.instance.ShowWindow(message);
		// The level's listeners (new items, the rating window) hear of it here, where the client learns it.
		GameEventsDispatcher.DispatchLevelUp(a_level);
	}

	private static void AddReward(List<UserResource> a_rewards, JSONNode a_json, string a_key, UserResource.EType a_type)
	{
		// A reward is added only when its key exists and its value is neither empty nor zero, so a
		// bonus of "0" tickets adds no reward.
		if (JsonUtils.HasKey(a_json, a_key))
		{
			string value = a_json[a_key].Value;
			if (!StringUtils.IsEmptyOrZero(value))
			{
				a_rewards.Add(new UserResource(a_type, a_json[a_key]));
			}
		}
	}
}
