// Stand-in for the AdColony video ad SDK: it keeps its configuration, and no ad is ever available or shown.
using System;
using System.Collections.Generic;

public static class AdColony
{
	public static event Action OnVideoStarted;
	public static event Action<bool> OnVideoFinished;
	public static event Action<bool, string, int> OnV4VCResult;

	private static string sCustomID;
	private static string sAppVersion;
	private static string sAppID;
	private static List<string> sZoneIDs = new List<string>();

	public static string customID { get { return sCustomID; } }
	public static string appVersion { get { return sAppVersion; } }
	public static string appID { get { return sAppID; } }
	public static IList<string> zoneIDs { get { return sZoneIDs.AsReadOnly(); } }

	public static void SetCustomID(string customID)
	{
		sCustomID = customID;
	}

	public static void Configure(string appVersion, string appID, params string[] zoneIDs)
	{
		sAppVersion = appVersion;
		sAppID = appID;
		sZoneIDs = new List<string>(zoneIDs ?? new string[0]);
	}

	public static bool IsVideoAvailable(string zoneID)
	{
		return false;
	}

	public static bool IsV4VCAvailable(string zoneID)
	{
		return false;
	}

	/// <summary>No ad can be shown: returns false and raises no event.</summary>
	public static bool ShowVideoAd(string zoneID)
	{
		return false;
	}

	public static bool ShowV4VC(bool popup, string zoneID)
	{
		return false;
	}
}
