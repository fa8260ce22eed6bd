using System;
namespace ADS
{
	public interface IAdsImplementation
	{
		event Action<string>	OnAdsStarted;
		event Action<bool, string>	OnAdsFinished;

		void	Init( AdsImplInfo info );
		void	Clear();
		/// <summary>
		/// Zones are named by string; check availability before calling ShowAds.
		/// </summary>
		bool	IsAdsAvailable(string zoneName);
		bool	ShowAds(string zoneName);
	}
}
