/*
 * Captures a player's progress (level, XP, gold, silver and time of last change) together with the
 * full Player data, taken either from the local User singleton or from a server response, so both
 * sources end up in the same shape.
 */
using System;
using SimpleJSON;

public class PlayerToMerge
{
    public PlayerToMerge(DateTime lastModifiedTime)
    {
        this.lastModifiedTime = lastModifiedTime;
        playerData = Singleton<User>.instance.playerData;
        silver = Singleton<User>.instance.coin;
        gold = Singleton<User>.instance.gold;
        level = playerData.level;
        xp = Singleton<User>.instance.exp;
    }

	public PlayerToMerge(JSONNode body)
    {
		JSONNode a_data = body["data"];
		playerData = Player.CreateFromJSON(a_data["player_data"]);
		// The server time is a Unix timestamp string under data.social_user; long.Parse throws if
		// it is not an integer.
		long time = long.Parse(a_data["social_user"]["last_update_time"]);
		lastModifiedTime = TimeUtils.FromUnixTimestamp(time);
		silver = a_data["player_data"]["moneyGame"].AsInt;
		gold = a_data["player_data"]["moneyReal"].AsInt;
		xp = a_data["player_data"]["exp"].AsInt;
        // Level is read from the parsed Player rather than from the JSON directly.
        level = playerData.level;
    }

    public int level
    {
        get;
        private set;
    }

    public int xp
    {
        get;
        private set;
    }

    public int gold
    {
        get;
        private set;
    }

    public int silver
    {
        get;
        private set;
    }

    public DateTime lastModifiedTime
    {
        get;
        private set;
    }

    public Player playerData
    {
        get;
        private set;
    }
}
