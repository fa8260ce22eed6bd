using SimpleJSON;

namespace ShowLogic
{
	/// <summary>
	/// A rival offered for a show: the player ({"user": player}) and what a win brings
	/// ({"profit": {"silver", "exp"}}; 0 when unknown).
	/// </summary>
	public class TVShowTarget
	{
		public struct Profit
		{
			public int silver;
			public int exp;
		}

		public Player playerInfo { get; private set; }
		public Profit profit { get; private set; }
		public bool isFriend { get; private set; }

		public TVShowTarget(Player playerInfo, Profit profit, bool isFriend)
		{
			this.playerInfo = playerInfo;
			this.profit = profit;
			this.isFriend = isFriend;
		}

		public static TVShowTarget Parse(JSONNode json, bool isFriend)
		{
			Profit profit = new Profit();
			profit.silver = json["profit"]["silver"].AsInt;
			profit.exp = json["profit"]["exp"].AsInt;
			return new TVShowTarget(Player.CreateFromJSON(json["user"]), profit, isFriend);
		}
	}
}
