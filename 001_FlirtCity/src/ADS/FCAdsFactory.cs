/*
 * Builds the AdColony ad implementation for the game. The constructor maps six public placement
 * names to one shared zone key. CreateInfoForAdColony packages that map with the app ID, a
 * version-and-store string and the device session ID. GetAdColonyAds creates the implementation,
 * initialises it with those settings and returns it.
 */
using System.Collections.Generic;

namespace ADS
{
	/// <summary>
	/// Фабрика рекламных систем.
	/// </summary>
	public class FCAdsFactory : AdsImplFactory
	{

		private const string AD_COLONY_APP_ID = "ADCOLONY_APP_ID_PLACEHOLDER";
		private const string ZONE_KEY = "ADCOLONY_ZONE_ID_PLACEHOLDER";

		public const string SPINS = "Spins";
		public const string ENERGY = "EnergyToShow";
		public const string SHOW_PRIZE = "MultiplyShowPrize";
		public const string CHEAT_IN_SHOW = "CheatInShow";
		public const string WORK_SPEEDUP = "WorkSpeedUp";
		public const string QUEST = "VideoQuest";

		/// <summary>
		/// Maps each placement name to a zone key. Every entry holds ZONE_KEY, so all placements
		/// share one zone.
		/// </summary>
		Dictionary<string, string> AD_COLONY_ZONE_IDS;
		
		public FCAdsFactory()
		{
			AD_COLONY_ZONE_IDS = new Dictionary<string, string>();			
			AD_COLONY_ZONE_IDS.Add(SPINS,  ZONE_KEY);	
			AD_COLONY_ZONE_IDS.Add(ENERGY,  ZONE_KEY);	
			AD_COLONY_ZONE_IDS.Add(SHOW_PRIZE,  ZONE_KEY);							
			AD_COLONY_ZONE_IDS.Add(CHEAT_IN_SHOW,  ZONE_KEY);
			AD_COLONY_ZONE_IDS.Add(WORK_SPEEDUP,  ZONE_KEY);
			AD_COLONY_ZONE_IDS.Add(QUEST,  ZONE_KEY);									
		}

		#region override	

		/// <summary>
		/// Each call builds a new instance that is already initialised.
		/// </summary>
		public override IAdsImplementation GetAdColonyAds()
		{
			AdColonyAdsImplementation instance = new AdColonyAdsImplementation();
			AdColonyAdsInfo settings = CreateInfoForAdColony();
			instance.Init(settings);
			return instance;
		}

		
		public override AdColonyAdsInfo CreateInfoForAdColony()
		{
			string appVersion = "version:2.5.20,store:";
			appVersion += "google";
			AdColonyAdsInfo settings = new AdColonyAdsInfo(DeviceSessionID.GetValue(), appVersion, AD_COLONY_APP_ID, AD_COLONY_ZONE_IDS, true);
			return settings;
		}
		#endregion
	}
}
