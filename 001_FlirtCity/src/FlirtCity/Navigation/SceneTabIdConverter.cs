/*
 * Maps human-readable tab names for the shop, buff shop and top-users screens to numeric id
 * strings. It uses three dictionaries that the static constructor fills once. A name missing from
 * its table is returned unchanged, so a value that is already numeric passes straight through.
 * Only the buff-shop lookup lowercases its input first.
 */
using System.Collections.Generic;

namespace FlirtCity.Navigation
{
    public static class SceneTabIdConverter
    {
        static SceneTabIdConverter()
        {
            SetupShopIds();
            SetupBuffShopIds();
            SetupTopUserIds();
        }
        
		public static string ShopSubSceneToNumericId(string humanReadableSubSceneId)
		{
			return HumanReadableToNumericId(humanReadableSubSceneId, sShopIds);
		}
		
		private static void SetupShopIds()
		{
			sShopIds = new Dictionary<string, string>();
			sShopIds.Add("all", "0");
			// Both "all" and "bottom" map to "0", so a numeric id cannot be turned back into one
			// name.
			sShopIds.Add("bottom", "0");
			sShopIds.Add("top", "1");
			sShopIds.Add("dress_or_costume", "2");
			sShopIds.Add("shoes", "3");
			sShopIds.Add("accessories", "4");
			sShopIds.Add("pets", "5");
		}
		
		private static Dictionary<string, string> sShopIds;
		
		public static bool IsBuffShopTabForBank(string numericOrHumanReadableSubSceneId)
		{
			// The input goes through the same lookup as the known names, so "Gold", "gold" and "3"
			// all count as bank tabs, as do "silver" and "2".
			string sceneId = BuffShopSceneToNumericId(numericOrHumanReadableSubSceneId);
			string goldId = BuffShopSceneToNumericId("gold");
			string silverId = BuffShopSceneToNumericId("silver");
			bool isGold = goldId == sceneId;
			bool isSilver = silverId == sceneId;
			
			bool isBanking = isGold || isSilver;
			return isBanking;
		}
		
		private static Dictionary<string, string> sBuffShopIds;
		
        public static string BuffShopSceneToNumericId(string humanReadableSubSceneId)
		{
			// Lowercasing makes this lookup case-insensitive. A null id throws here.
			string subSceneIdKey = humanReadableSubSceneId.ToLowerInvariant();
			return HumanReadableToNumericId(subSceneIdKey, sBuffShopIds);
		}
		
		private static void SetupBuffShopIds()
		{
			sBuffShopIds = new Dictionary<string, string>();
			sBuffShopIds.Add("special_offer", "0");
			sBuffShopIds.Add("stats", "1");
			sBuffShopIds.Add("silver", "2");
			sBuffShopIds.Add("gold", "3");
			sBuffShopIds.Add("energy", "4");
			sBuffShopIds.Add("show_boosters", "5");
		}
		
		private static Dictionary<string, string> sTopUsers;
		
		private static void SetupTopUserIds()
		{
			sTopUsers = new Dictionary<string, string>();
			// These keys are matched case-sensitively, unlike the buff-shop table.
			sTopUsers.Add("getTopByWins", "4");
			sTopUsers.Add("getTopByAllSkills", "3");
			sTopUsers.Add("getTopByBeauty", "0");
		}
		
		public static string TopUserSceneToNumericId(string humanReadableSubSceneId)
		{
			return HumanReadableToNumericId(humanReadableSubSceneId, sTopUsers);
		}
		
        static string HumanReadableToNumericId(string humanReadableSubSceneId, Dictionary<string, string> storage)
        {
			// Unknown ids, including ids that are already numeric, fall through unchanged.
			if (!storage.ContainsKey(humanReadableSubSceneId)) {
				return humanReadableSubSceneId;
			}
			
            return storage [humanReadableSubSceneId];
        }
    }
}
