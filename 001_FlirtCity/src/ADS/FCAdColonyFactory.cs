using ADS;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using winSystem;

namespace ADS
{
    public static class FCAdColonyFactory
    {
        private const string AD_COLONY_APP_ID = "YOUR_ADCOLONY_APP_ID";

        private const string ZONE_KEY = "YOUR_ADCOLONY_ZONE_ID";
        
        public static IAdsImplementation Create(int priority)
        {
            return new AdColonyAdsImplementation(CreateInfoForAdColony(priority));
        }

        private static AdColonyAdsInfo CreateInfoForAdColony(int priority)
        {   
            string customData = "version:2.6.26,store:";
            #if UNITY_ANDROID && !UNITY_EDITOR
            customData+="google";
            #else
            customData+="apple";
            #endif

            Dictionary<string, string> zoneKeys = new Dictionary<string, string>();
            zoneKeys.Add(FCAdsConsts.SPINS, ZONE_KEY);
            zoneKeys.Add(FCAdsConsts.ENERGY, ZONE_KEY);
            zoneKeys.Add(FCAdsConsts.SHOW_PRIZE, ZONE_KEY);
            zoneKeys.Add(FCAdsConsts.CHEAT_IN_SHOW, ZONE_KEY);
            zoneKeys.Add(FCAdsConsts.WORK_SPEEDUP, ZONE_KEY);
            zoneKeys.Add(FCAdsConsts.QUEST, ZONE_KEY);
            
            AdColonyAdsInfo implInfo = new AdColonyAdsInfo(DeviceSessionID.GetValue(), customData, AD_COLONY_APP_ID, zoneKeys, true, priority);
            return implInfo;
        }
    }
}
