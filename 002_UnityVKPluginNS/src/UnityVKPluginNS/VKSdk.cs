/*
 * Keeps one lazily made instance that forwards the game's calls to a platform and turns the
 * platform's events back into token state and callbacks. Requests and share dialogs draw ids from
 * one counter; each callback is stored under its id and removed when that id's answer arrives, so
 * it runs at most once. Init and a new token adopt only a valid token, auth sets or clears it, and
 * expiry or ForceLogout clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityVKPluginNS.Android;

namespace UnityVKPluginNS
{
	/// <summary>
	/// The game's entry to VK: one instance on the platform for this device (the native
	/// communicator on Android, the mock elsewhere). It keeps the current token and hands each
	/// request's answer to the callback given with it.
	/// </summary>
	public class VKSdk
	{
		private static VKSdk sInstance;

		public static VKSdk instance
		{
			get
			{
				if (sInstance == null)
					sInstance = new VKSdk();
				return sInstance;
			}
		}

		public event Action<bool, VKAccessToken> OnInitComplete;
		public event Action<bool, VKAccessToken> OnAuthComplete;
		public event Action<VKAccessToken> OnTokenHasExpired;

		private readonly IVKPlatform mPlatform;
		private VKSdkBehaviour mBehaviour;
		private VKAccessToken mAccessToken;
		private bool mInitialized;
		private int mLastRequestID;
		private readonly Dictionary<int, Action<VKResponse, VKError>> mRequestCallbacks = new Dictionary<int, Action<VKResponse, VKError>>();
		private readonly Dictionary<int, Action<VKShareDialogResult>> mShareCallbacks = new Dictionary<int, Action<VKShareDialogResult>>();

		private VKSdk()
		{
			// On Android the communicator is a component on the SDK's scene object, which
			// monoBehaviour creates here because mBehaviour is still null.
			if (Application.platform == RuntimePlatform.Android)
				mPlatform = monoBehaviour.gameObject.AddComponent<VKAndroidCommunicator>();
			else
				mPlatform = new VKMockPlatform();

			mPlatform.OnInitComplete += HandleInitComplete;
			mPlatform.OnAuthComplete += HandleAuthComplete;
			mPlatform.OnReceivedNewToken += HandleReceivedNewToken;
			mPlatform.OnTokenHasExpired += HandleTokenHasExpired;
			mPlatform.OnApiResponse += HandleApiResponse;
			mPlatform.OnApiError += HandleApiError;
			mPlatform.OnShareDialogResult += HandleShareDialogResult;
		}

		/// <summary>The object the SDK's coroutines and components live on (made again if destroyed).</summary>
		public MonoBehaviour monoBehaviour
		{
			get
			{
				// Unity's == treats a destroyed behaviour as null, so a destroyed object is
				// replaced by a new one kept across scene loads.
				if (mBehaviour == null)
				{
					GameObject go = new GameObject("VKSdk");
					UnityEngine.Object.DontDestroyOnLoad(go);
					mBehaviour = go.AddComponent<VKSdkBehaviour>();
				}
				return mBehaviour;
			}
		}

		public bool initialized
		{
			get { return mInitialized; }
		}

		public VKAccessToken accessToken
		{
			get { return mAccessToken; }
		}

		public bool isLoggedIn
		{
			get { return mAccessToken != null && !mAccessToken.isInvalid; }
		}

		public void Init(string appID, string[] permissions)
		{
			// A null permission list becomes an empty array, so the platform always gets an array.
			mPlatform.Init(appID, permissions ?? new string[0]);
		}

		public void Authorize(string[] permissions)
		{
			mPlatform.Authorize(permissions ?? new string[0]);
		}

		public void ForceLogout()
		{
			// The token is dropped before the platform call, so isLoggedIn is false at once,
			// whatever the platform does next.
			mAccessToken = null;
			mPlatform.ForceLogout();
		}

		/// <summary>Calls API method; callback gets the response, or null and the error.</summary>
		public void Request(string method, IDictionary<string, string> parameters, Action<VKResponse, VKError> callback)
		{
			// Pre-increment starts ids at 1 and shares them with OpenShareDialog: a request gets
			// 1, a dialog 2, the next request 3.
			int id = ++mLastRequestID;
			// Without a callback nothing is stored, so the answer for this id is ignored when it
			// arrives.
			if (callback != null)
				mRequestCallbacks[id] = callback;
			mPlatform.Request(method, parameters, id);
		}

		public void OpenShareDialog(IDictionary<string, string> parameters, Action<VKShareDialogResult> callback)
		{
			int id = ++mLastRequestID;
			if (callback != null)
				mShareCallbacks[id] = callback;
			mPlatform.OpenShareDialog(parameters, id);
		}

		/// <summary>
		/// Forgets the pending request and dialog callbacks and the init and auth listeners; the
		/// token-expiry listeners stay.
		/// </summary>
		public void ClearAllCallbacks()
		{
			mRequestCallbacks.Clear();
			mShareCallbacks.Clear();
			OnInitComplete = null;
			OnAuthComplete = null;
		}

		private void HandleInitComplete(bool success, VKAccessToken token)
		{
			// A failed init keeps any earlier token, since only a valid token replaces it.
			mInitialized = success;
			if (token != null && !token.isInvalid)
				mAccessToken = token;
			if (OnInitComplete != null)
				OnInitComplete(success, token);
		}

		private void HandleAuthComplete(bool success, VKAccessToken token)
		{
			// Listeners get success recomputed from the kept token, so a success with an invalid
			// token is reported as false with null.
			mAccessToken = (success && token != null && !token.isInvalid) ? token : null;
			if (OnAuthComplete != null)
				OnAuthComplete(mAccessToken != null, mAccessToken);
		}

		private void HandleReceivedNewToken(VKAccessToken token)
		{
			if (token != null && !token.isInvalid)
				mAccessToken = token;
		}

		private void HandleTokenHasExpired(VKAccessToken token)
		{
			// Cleared before listeners run, so they already see isLoggedIn as false.
			mAccessToken = null;
			if (OnTokenHasExpired != null)
				OnTokenHasExpired(token);
		}

		private void HandleApiResponse(int requestID, VKResponse response)
		{
			Action<VKResponse, VKError> callback;
			if (mRequestCallbacks.TryGetValue(requestID, out callback))
			{
				// Removing before the call means the callback runs once even if the platform
				// repeats the id; ids unknown or dropped by ClearAllCallbacks are ignored.
				mRequestCallbacks.Remove(requestID);
				callback(response, null);
			}
		}

		private void HandleApiError(int requestID, VKError error)
		{
			Action<VKResponse, VKError> callback;
			if (mRequestCallbacks.TryGetValue(requestID, out callback))
			{
				mRequestCallbacks.Remove(requestID);
				callback(null, error);
			}
		}

		private void HandleShareDialogResult(int requestID, VKShareDialogResult result)
		{
			Action<VKShareDialogResult> callback;
			if (mShareCallbacks.TryGetValue(requestID, out callback))
			{
				mShareCallbacks.Remove(requestID);
				callback(result);
			}
		}
	}
}
