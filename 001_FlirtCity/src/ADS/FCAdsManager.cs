/*
 * Ad manager that builds a Chartboost and an AdColony implementation and decides per placement key
 * whether an ad may be offered. Server slot data reaches FCAdsInfo through a videoAdSlots handler
 * registered in the constructor. Each AskToShowAD answer is cached per key and sends a statistics
 * event only when it is actually computed; every successfully shown ad clears the whole cache.
 */
using System;
using System.Collections.Generic;
using ADS;
using ADS.Chartboost;
using SimpleJSON;

namespace ADS
{
	public class FCAdsManager : AdsManager, IDataContainer
	{
		#region Static fields

		private const string AD_COLONY_API_NAME = "adColony";
		#endregion

		#region Instance fields

		private FCAdsInfo _adsInfo;
		private FCAdsStatistics _statistics;
		/// <summary>
		/// Per-key result of AskToShowAD; ResetCacheValue, Reset and a finished shown ad remove
		/// entries so the next ask re-evaluates them.
		/// </summary>
		private Dictionary<string, bool> _cachedAvailableValues;

		#endregion

		#region Constructor

		public FCAdsManager()
		{
			_cachedAvailableValues = new Dictionary<string, bool>();
			_statistics = new FCAdsStatistics();
			_adsInfo = new FCAdsInfo();

			RequestBehaviour.instance.SetHandler(RequestBehaviour.Requests.videoAdSlots, HandleVideoAdSlots);
		}

		public void Reset()
		{
			_adsInfo.Reset();
			_statistics.Reset();
			_cachedAvailableValues.Clear();
		}

		#endregion

		#region Instance methods

		public void ResetCacheValue(string adKey)
		{
			_cachedAvailableValues.Remove(adKey);
		}

		/// <summary>
		/// Этот метод спрашивает возможность показа рекламы.
		/// Результат кэшируется, ignoreCacheValue = true заставляет спросить заново,
		/// т.е. для однотипных блоков нужно только по одному разу спрашивать возможна ли реклама.
		/// </summary>
		public bool AskToShowAD(string adKey, bool ignoreCacheValue)
		{
			bool value;

			// Removing the entry here also keeps the Add below from throwing on a duplicate key.
			if (ignoreCacheValue)
			{
				_cachedAvailableValues.Remove(adKey);
			}
			else if (_cachedAvailableValues.TryGetValue(adKey, out value))
			{
				return value;
			}

			// A key the server data marks unavailable returns false without any statistics event.
			if (!_adsInfo.IsAdAvaible(adKey))
			{
				value = false;
			}
			else if (GetAvaibleAdsId(adKey) == -1)
			{
				_statistics.ADUnavailableEvent(adKey);
				value = false;
			}
			else
			{
				_statistics.ADOfferEvent(adKey);
				value = true;
			}
			
			_cachedAvailableValues.Add(adKey, value);

			return value;
		}

		public int GetAdLimit(string type)
		{
			return _adsInfo.GetAdLimit(type);
		}
		
		#endregion

		#region AdsManager
		
		protected override List<IAdsImplementation> CreateAdsImplementaionts()
		{
			List<IAdsImplementation> implementations = new List<IAdsImplementation>();
			// Priority equals the list index at insertion, so Chartboost gets 0 and AdColony gets
			// 1.
			implementations.Add(new ChartBoostAdsImplementation(implementations.Count));
			implementations.Add(FCAdColonyFactory.Create(implementations.Count));

			return implementations;
		}
		
		protected override void OnAdsShowFinishCall(bool adShown, string zoneName)
		{
			// After a shown ad every cached answer is dropped, so each key is checked again the
			// next time it is asked.
			if(adShown)
				_cachedAvailableValues.Clear();

			base.OnAdsShowFinishCall(adShown, zoneName);
		}

		#endregion

		private void HandleVideoAdSlots(SimpleJSON.JSONNode userData)
		{
			// Only the "body" field of the videoAdSlots answer is handed to FCAdsInfo.
			_adsInfo.Parse(userData ["body"]);
		}
	}
}
