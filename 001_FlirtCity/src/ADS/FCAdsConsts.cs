/*
 * String keys naming rewarded-ad placements; FCAdColonyFactory maps each one to a single AdColony
 * zone, and FCAdsHelper sends them to the server as zone names.
 */
using UnityEngine;

namespace ADS
{
	public class FCAdsConsts
	{
		public const string SPINS = "Spins";

		public const string ENERGY = "EnergyToShow";
		
		public const string SHOW_PRIZE = "MultiplyShowPrize";
		
		public const string CHEAT_IN_SHOW = "CheatInShow";
		
		public const string WORK_SPEEDUP = "WorkSpeedUp";

        public const string QUEST = "VideoQuest";
	}
}
