/*
 * Wraps one rewarded-ad show and its server reporting. TryShowAd asks the manager for an ad id for
 * the key and, if one exists, builds a CallbackManager that subscribes to the manager's start and
 * finish events before ShowAds runs. On start it reports videoAdShowing, locks clicks and runs the
 * caller's start action. On finish it confirms a shown ad, unsubscribes and hands the result to
 * the caller. FinishAdShow is the follow-up: it sends a batch of requests and runs OnFinish once
 * they are answered.
 */
using System.Collections.Generic;
using ADS;
using winSystem;

namespace ADS
{
	public class FCAdsHelper
	{
		#region Static fields

		#endregion

		#region Static methods

		public static bool TryShowAd(FCAdsManager adsManager, string adKey, System.Action OnAdsStart, System.Action<bool> OnAdsFinish, string param = "")
		{
			// A result of -1 (or any negative value) means no implementation can serve this key,
			// so nothing is subscribed and false is returned.
			int adId = adsManager.GetAvaibleAdsId(adKey);
			if (adId > -1)
			{
				// The subscription is made before ShowAds so that start and finish events raised
				// by the show reach these callbacks.
				CallbackManager callbackManager = new CallbackManager(adKey, param, adsManager, OnAdsStart, OnAdsFinish);
				bool adShown = adsManager.ShowAds(adId, adKey);
				if (!adShown)
				{
					// When the show never began, this drops both event handlers and unlocks
					// clicks, so a later ad for another key cannot fire this caller's actions.
					callbackManager.Reset();
				}
				return adShown;
			}
			return false;
		}

		public static void FinishAdShow(bool adShowed, System.Action OnFinish, bool unlockClicks = false, RequestFormat[] additionalRequests = null)
		{
			List<RequestFormat> requests = new List<RequestFormat>();
			
			// A failed show is reported with an error message and a videoAdReset request, placed
			// first in the batch.
			if (!adShowed)
			{
				WinHelper.ShowInfoMessage("ET_ERROR_AD_SHOWING");
				requests.Add(new RequestFormat(RequestBehaviour.Requests.videoAdReset));
			}
			
			// User data and slot data are always re-requested; the manager's videoAdSlots handler
			// re-parses ad availability from that answer.
			requests.Add(new RequestFormat(RequestBehaviour.Requests.getCurrentUser));
			requests.Add(new RequestFormat(RequestBehaviour.Requests.videoAdSlots));

			if (additionalRequests != null)
			{
				for (int i=0; i<additionalRequests.Length; i++)
					requests.Add(additionalRequests[i]);
			}
			
			RequestBehaviour.instance.SendSeveral(new RequestAnswerReceiver(OnFinish), requests.ToArray());

			//Для того, чтобы разблокировать кнопки до конца реквестов
			if (unlockClicks)
				PermanentWindows.instance.UnlockClicks();
			else
				PermanentWindows.instance.LockClicksUntilRequestsFinished();
		}
		
		#endregion
		
		#region Nested classes
		
		private class RequestAnswerReceiver : IGetRequestAnswer
		{
			private System.Action onFinish;
			
			public RequestAnswerReceiver(System.Action onFinish)
			{
				this.onFinish = onFinish;
			}
			
			public void HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
			{
				// errorCode is ignored, so onFinish runs whether the batch succeeded or not.
				SaveCalls.Call(onFinish);
			}
			public bool isDestroyable
			{
				get
				{
					return true;
				}
			}
		}
		
		private class CallbackManager 
		{
			private string _zoneName;
			private string _param;
			private FCAdsManager _adsManager;
			private System.Action _onAdsStart;
			private System.Action<bool> _onAdsFinish;

			public CallbackManager(string zoneName, string param, FCAdsManager adsManager, System.Action onAdsStart, System.Action<bool> onAdsFinish)
			{
				_zoneName = zoneName;
				_param = param;
				_adsManager = adsManager;
				_onAdsStart = onAdsStart;
				_onAdsFinish = onAdsFinish;

				_adsManager.OnAdsShowStart += OnAdsStartCall;
				_adsManager.OnAdsShowFinish += OnAdsFinishCall;
			}

			public void Reset()
			{
				PermanentWindows.instance.UnlockClicks();
				_onAdsStart = null;
				_onAdsFinish = null;
				_adsManager.OnAdsShowStart -= OnAdsStartCall;
				_adsManager.OnAdsShowFinish -= OnAdsFinishCall;
			}

			private void OnAdsStartCall()
			{
				// An empty or zero param is left out of the request, so the server receives only
				// the zone name.
				if (_param.IsEmptyOrZero())
					RequestBehaviour.instance.Send(RequestBehaviour.Requests.videoAdShowing, null, "name", _zoneName);
				else
					RequestBehaviour.instance.Send(RequestBehaviour.Requests.videoAdShowing, null, "name", _zoneName, "param", _param);
				PermanentWindows.instance.LockClicks();
				_onAdsStart.Call();
			}

			private void OnAdsFinishCall(bool adShown)
			{
				// The caller's action is copied first because Reset nulls the field; reading it
				// after Reset would lose the callback.
				System.Action<bool> onAdsFinish = _onAdsFinish;

				// Only a completed show is confirmed to the server; a skipped or failed one just
				// cleans up.
				if (adShown)
					RequestBehaviour.instance.Send(RequestBehaviour.Requests.videoAdConfirm, null, "name", _zoneName);

				Reset();
				onAdsFinish.Call(adShown);
			}
		}

		#endregion
	}
}
