using FlirtCity.Character;

namespace FlirtCity.ShopNS
{
	/// <summary>
	/// The stats calculator of the open shop. Create starts one with the player's stats as the
	/// baseline; Release ends it. While none exists, SafeUpdateCurrentStats does nothing.
	/// </summary>
	public static class StatsDiffCalculatorFactory
	{
		private static IStatsDiffCalculator sCalculator;

		public static IStatsDiffCalculator current { get { return sCalculator; } }

		public static IStatsDiffCalculator Create(ICharacterBattleStats baseline)
		{
			sCalculator = new StatsDiffCalculator();
			sCalculator.SetStatsBaseline(baseline);
			return sCalculator;
		}

		public static void Release()
		{
			sCalculator = null;
		}

		public static void SafeUpdateCurrentStats(ICharacterBattleStats stats)
		{
			if (sCalculator != null)
				sCalculator.SetCurrentStats(stats);
		}
	}
}
