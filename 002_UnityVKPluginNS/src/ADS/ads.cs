/*
 * Wraps the AdColony plugin behind a generic ad interface so callers can check and show ads by
 * zone name and hear when they start and finish. Init subscribes to AdColony's events and
 * configures it from an AdColonyAdsInfo, whose zone-name-to-ID map every later call uses. ShowAds
 * records the zone name, and that stored name is the only marker of a show in progress. In V4VC
 * mode a finished video waits for AdColony's reward result or a timeout before reporting, and
 * ClearShowingInfo ends every path by cancelling the timeout and forgetting the zone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ADS
{	
	/// <summary>
	/// Contract for one ad network: call Init before the other members, and Clear to detach from
	/// the network's events.
	/// </summary>
	public interface IAdsImplementation
	{
		void    Init(AdsImplInfo info);
		void    Clear();
		
		event System.Action<string> OnAdsStarted;
		event System.Action<bool, string> OnAdsFinished;
		
		bool    showingInProgress {get;}
		bool    IsAdsAvailable(string zoneName);
		bool    ShowAds(string zoneName);
	}
	
	public abstract class AdsImplFactory
	{
		public abstract IAdsImplementation GetAdColonyAds();

	    public abstract AdColonyAdsInfo CreateInfoForAdColony();
	}

    /// <summary>
    /// Empty base so Init can take settings for any network; implementations cast it to their own
    /// type.
    /// </summary>
    public class AdsImplInfo
    {
    }
    public class AdColonyAdsInfo : AdsImplInfo
    {
        public string userId;                                        // Optional unique identification string for the current user (can be null)
        public string appVersion;                                    // Your app version number
        public string appID;                                         // Will be appear in dev dashboard when administering ZONE ID
        public Dictionary<string, string> zoneIDs;  //zoneName -> zoneID mapping for all Zones in dev's account
        /// <summary>
        /// When true, availability checks and shows use the V4VC calls, and a shown ad is reported
        /// only after a reward result or timeout.
        /// </summary>
        public bool V4VCMode;
        public int priority;                                         // Order among the ad networks; 0 is asked first

        /// <summary>
        /// Chains to the five-argument constructor, which leaves priority at 0.
        /// </summary>
        public AdColonyAdsInfo(string userId, string appVersion, string appID, Dictionary<string, string> zoneIDs, bool V4VCMode, int priority)
            : this(userId, appVersion, appID, zoneIDs, V4VCMode)
        {
            this.priority = priority;
        }

        public AdColonyAdsInfo(string userId, string appVersion, string appID, Dictionary<string, string> zoneIDs, bool V4VCMode)
        {
            this.userId = userId;
            this.appVersion = appVersion;
            this.appID = appID;
            this.zoneIDs = zoneIDs;
            this.V4VCMode = V4VCMode;
        }
    }

	public class AdColonyAdsImplementation : IAdsImplementation
	{
        #region IAdsImplementation
        public event System.Action<string> OnAdsStarted;
        public event System.Action<bool, string> OnAdsFinished;

        public AdColonyAdsImplementation()
        {
        }

        public AdColonyAdsImplementation(AdColonyAdsInfo info)
        {
            mInfo = info;
        }

        /// <summary>
        /// An AdColonyAdsInfo must come from here or from the constructor, since mInfo.zoneIDs is
        /// read right after.
        /// </summary>
        public void Init(AdsImplInfo info)
        {
            AdColony.OnVideoStarted += OnAdsStartedCall;
            AdColony.OnVideoFinished += OnAdsFinishedCall;
            AdColony.OnV4VCResult += OnV4VCResult;
            
            // A null info keeps the one given to the constructor.
            mInfo = (info as AdColonyAdsInfo) ?? mInfo;
            
            // Several names may share one zone ID; e.g. {"menu":"z1","bonus":"z1"} configures
            // AdColony with ["z1"] only.
            List<string> listZoneID = new List<string>();
            foreach (var data in mInfo.zoneIDs)
            {
                if(!listZoneID.Contains(data.Value))
                    listZoneID.Add(data.Value);
            }

			AdColony.SetCustomID(mInfo.userId);
            AdColony.Configure(mInfo.appVersion,mInfo.appID,listZoneID.ToArray());
        }
        
        public void Clear()
        {
            ClearShowingInfo();

            AdColony.OnVideoStarted -= OnAdsStartedCall;
            AdColony.OnVideoFinished -= OnAdsFinishedCall;
            AdColony.OnV4VCResult -= OnV4VCResult;
        }
        
        /// <summary>
        /// A zone name missing from zoneIDs makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        public bool IsAdsAvailable(string zoneName)
        {
            if(mInfo.V4VCMode)
                return AdColony.IsV4VCAvailable(mInfo.zoneIDs[zoneName]);
            else
                return AdColony.IsVideoAvailable(mInfo.zoneIDs[zoneName]);
        }
        
        public bool ShowAds(string ZoneName)
        {
            // Stored before the show so the start and finish callbacks can report this zone and
            // showingInProgress turns true.
            mLastZoneName = ZoneName;

            bool ret = false;
            if(mInfo.V4VCMode)
                ret=AdColony.ShowV4VC(false,mInfo.zoneIDs[ZoneName]);
            else
                ret=AdColony.ShowVideoAd(mInfo.zoneIDs[ZoneName]);

            // A refused show resets the stored zone, so showingInProgress is false again and no
            // finish event is raised.
            if(!ret)
                ClearShowingInfo();
            return ret;
        }
        
        public bool showingInProgress
        {
            get
            {
                return !string.IsNullOrEmpty(mLastZoneName);
            }
        }
        #endregion

        #region Private Methods

        private void OnAdsStartedCall()
        {
            UnityEngine.AudioListener.pause = true;
            OnAdsStarted.Call(mLastZoneName);
        }

        private void OnAdsFinishedCall(bool adShown)
        {
            UnityEngine.AudioListener.pause = false;

            // A shown V4VC video defers the finish event: OnV4VCResult or, after the V4VC_TIMEOUT
            // delay, V4VCTimeout reports it.
            if(mInfo.V4VCMode && adShown)
                Timer.instance.AddDelayCall(V4VCTimeout,V4VC_TIMEOUT);
            else
            {
                OnAdsFinished.Call(adShown, mLastZoneName);
                ClearShowingInfo();
            }
        }

        private void OnV4VCResult(bool success,string name, int amount)
        {
            // Results arriving after a timeout or Clear are ignored, so OnAdsFinished fires once
            // per show.
            if (showingInProgress)
            {
                if(success)
                {
                    Debug.Log("V4VC SUCCESS: name = "+name+", amount = "+amount);
                    OnAdsFinished.Call(true, mLastZoneName);
                }
                else
                {
                    Debug.LogWarning("V4VC FAILED!");
                    OnAdsFinished.Call(false, mLastZoneName);
                }

                ClearShowingInfo();
            }
        }

        private void V4VCTimeout()
        {
            Debug.LogWarning("[AdColonyAdsImplementation] V4VCTimeout");
            OnAdsFinished.Call(false, mLastZoneName);
            ClearShowingInfo();
        }

        /// <summary>
        /// Removing the pending timeout here stops V4VCTimeout firing after a reward result has
        /// already reported the show.
        /// </summary>
        private void ClearShowingInfo()
        {
            Timer.instance.Remove(V4VCTimeout);
            mLastZoneName = null;
        }
        #endregion
		
		#region Fields
        /// <summary>
        /// Delay given to Timer while waiting for a V4VC reward result.
        /// </summary>
        private const float V4VC_TIMEOUT=7f;
        private AdColonyAdsInfo mInfo;
        private string mLastZoneName = null;
		#endregion
	}

}
