using Utils;

namespace FlirtCity.Tops.Logic
{
	/// <summary>
	/// A challenge top: a top that runs for a while and pays its best players from a prize pool.
	/// </summary>
	public class TLChallengeCategoryDesc : TLCategoryDesc
	{
		public class AwardDesc
		{
			public int firstPlace;
			public int winningPlacesCount;
			public int awardPool;
		}

		public AwardDesc awardDesc = new AwardDesc();
		public TimeMark currentChallengeTime = new TimeMark(0);
	}
}
