using System;
using System.Collections.Generic;

namespace ADS
{
	/// <summary>
	/// The ad networks in priority order (index 0 asked first): which of them has an ad for a zone,
	/// showing it, and the start and finish of the show.
	/// </summary>
	public abstract class AdsManager
	{
		public event Action OnAdsShowStart;
		public event Action<bool> OnAdsShowFinish;

		private List<IAdsImplementation> mImplementations;

		protected abstract List<IAdsImplementation> CreateAdsImplementaionts();

		private List<IAdsImplementation> implementations
		{
			get
			{
				if (mImplementations == null)
				{
					mImplementations = CreateAdsImplementaionts();
					foreach (IAdsImplementation impl in mImplementations)
					{
						impl.Init(null);
						impl.OnAdsStarted += OnAdsShowStartCall;
						impl.OnAdsFinished += OnAdsShowFinishCall;
					}
				}
				return mImplementations;
			}
		}

		/// <summary>
		/// The index of the first network that has an ad for the zone, or -1 when none has.
		/// </summary>
		public int GetAvaibleAdsId(string zoneName)
		{
			List<IAdsImplementation> all = implementations;
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].IsAdsAvailable(zoneName))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// False when the id is not a network or the network did not start the show.
		/// </summary>
		public bool ShowAds(int adsId, string zoneName)
		{
			List<IAdsImplementation> all = implementations;
			if (adsId < 0 || adsId >= all.Count)
			{
				return false;
			}
			return all[adsId].ShowAds(zoneName);
		}

		protected virtual void OnAdsShowStartCall(string zoneName)
		{
			SaveCalls.Call(OnAdsShowStart);
		}

		protected virtual void OnAdsShowFinishCall(bool adShown, string zoneName)
		{
			SaveCalls.Call(OnAdsShowFinish, adShown);
		}
	}
}
