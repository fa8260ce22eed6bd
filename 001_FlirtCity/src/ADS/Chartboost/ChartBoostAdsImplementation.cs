// Stands in for the Chartboost video ad network, whose SDK is not part of this build: it never has an ad.
using System;

namespace ADS.Chartboost
{
	/// <summary>
	/// The Chartboost video network. Its SDK is not part of this build, so it never has an ad:
	/// every zone is unavailable and a show request is refused without events.
	/// </summary>
	public class ChartBoostAdsImplementation : IAdsImplementation
	{
		public event Action<string> OnAdsStarted;
		public event Action<bool, string> OnAdsFinished;

		public ChartBoostAdsImplementation(int priority)
		{
		}

		public void Init(AdsImplInfo info)
		{
		}

		public void Clear()
		{
		}

		public bool showingInProgress
		{
			get { return false; }
		}

		public bool IsAdsAvailable(string zoneName)
		{
			return false;
		}

		public bool ShowAds(string zoneName)
		{
			return false;
		}
	}
}
