// Stand-in for the AdColony video ad SDK: no ad is ever available or shown.
using System;

public static class AdColony
{
	public static event Action OnVideoStarted;
	public static event Action<bool> OnVideoFinished;
	public static event Action<bool, string, int> OnV4VCResult;

	public static void SetCustomID(string customID)
	{
	}

	public static void Configure(string appVersion, string appID, params string[] zoneIDs)
	{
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
