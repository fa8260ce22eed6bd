/*
 * Stands in for the VK platform. It shows an in-game login page built from an OAuth URL, turns the
 * login result into an access token, and passes API calls to VKMockRequests, whose replies are
 * re-raised as this class's events. Setup happens in two stages: the constructor hands
 * OnInternalInit to the EventDispatcher, and Init either finishes at once or hands its own
 * completion to the dispatcher. Requests fail with an error until a valid token exists.
 */
namespace UnityVKPluginNS
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;

	public class VKMockPlatform : IVKPlatform
	{
		/// <summary>
		/// Authorize replaces the [APP_ID] and [SCOPE] placeholders before the URL is shown.
		/// </summary>
		private const string AUTH_URL = "https://oauth.vk.com/authorize?client_id=[APP_ID]&display=page&redirect_uri=https://oauth.vk.com/blank.html&scope=[SCOPE]&response_type=token&v=5.40";

		private string mAppID;

		private string[] mPermissions;

		private VKMockInterface mInterface;

		private VKMockRequests mRequests;

		private VKAccessToken mCurrentToken;

		public VKMockPlatform()
		{
			// Component setup is handed to the dispatcher rather than done here, so mInterface and
			// mRequests stay null until OnInternalInit runs.
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(this.OnInternalInit, false);
		}

		/// <inheritdoc />
		public event Action<VKAccessToken> OnTokenHasExpired;

		/// <inheritdoc />
		public event Action<VKAccessToken> OnReceivedNewToken;

		/// <inheritdoc />
		public event Action<int, VKResponse> OnApiResponse;

		/// <inheritdoc />
		public event Action<int, VKError> OnApiError;

		/// <inheritdoc />
		public event Action<int, VKShareDialogResult> OnShareDialogResult;

		/// <inheritdoc />
		public event Action<bool, VKAccessToken> OnInitComplete;

		/// <inheritdoc />
		public event Action<bool, VKAccessToken> OnAuthComplete;

		private void OnInternalInit()
		{
			this.mInterface = VKSdk.instance.monoBehaviour.gameObject.AddComponent<VKMockInterface>();
			this.mInterface.OnLoginClick += this.OnLoginComplete;

			this.mRequests = new VKMockRequests();
			this.mRequests.OnApiError += this.HandleApiError;
			this.mRequests.OnApiResponse += this.HandleApiResponse;
		}

		/// <summary>
		/// Init uses this to choose between finishing now and deferring.
		/// </summary>
		private bool internalInitComplete { get { return this.mInterface != null; } }

		/// <inheritdoc />
		public void OpenShareDialog(IDictionary<string, string> parameters, int requestID)
		{
			if(this.OnShareDialogResult != null)
			{
				// Always reports a cancelled result without showing any dialog.
				VKShareDialogResult res = new VKShareDialogResult(string.Empty, "cancelled", null);
				this.OnShareDialogResult(requestID, res);
			}
		}

		/// <inheritdoc />
		public void Init(string appID, string[] permissions)
		{
			this.mAppID = appID;

			// If internal setup has not run yet, completion is deferred through the dispatcher
			// instead of firing now.
			if(this.internalInitComplete)
			{
				this.FinishInitCommand();
			}
			else
			{
				SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(this.FinishInitCommand, false);
			}
		}

		/// <inheritdoc />
		public void ForceLogout()
		{
			// Only drops the token and raises no event, so later Requests fail as unauthorized.
			this.mCurrentToken = null;
		}

		/// <inheritdoc />
		public void Authorize(string[] permissions)
		{
			StringBuilder sb = new StringBuilder(AUTH_URL);
			sb.Replace("[APP_ID]", this.mAppID);
			// For example, permissions {"friends","wall"} give scope=friends,wall.
			sb.Replace("[SCOPE]", string.Join(",", permissions));
			
			// Needs OnInternalInit to have run. The result comes back through OnLoginComplete.
			this.mInterface.ShowLogin(sb.ToString());
		}

		/// <inheritdoc />
		public void Request(string method, IDictionary<string, string> parameters, int requestID)
		{
			// With no usable token, an error with code 0 is raised and mRequests is never called.
			if(this.mCurrentToken == null || this.mCurrentToken.isInvalid)
			{
				if(this.OnApiError != null)
				{
					this.OnApiError(requestID, new VKError(0, null, null, "[VKMockPlatform] user not authorized!"));
				}

				return;
			}

			this.mRequests.Request(this.mCurrentToken.accessToken, method, parameters, requestID);
		}

		private void FinishInitCommand()
		{
			if(this.OnInitComplete != null)
			{
				// Success is always reported, but the token is null unless a login has already
				// succeeded.
				this.OnInitComplete(true, this.mCurrentToken);
			}
		}

		private void OnLoginComplete()
		{
			// Create Token
			this.mCurrentToken = new VKAccessToken(this.mInterface.token, this.mInterface.userID, null);

			// An invalid token is discarded, so OnAuthComplete receives false and null.
			if(this.mCurrentToken.isInvalid)
			{
				this.mCurrentToken = null;
			}

			if(this.OnAuthComplete != null)
			{
				this.OnAuthComplete(this.mCurrentToken != null, this.mCurrentToken);
			}
		}

		private void HandleApiResponse(int requestID, VKResponse response)
		{
			if(this.OnApiResponse != null)
			{
				this.OnApiResponse(requestID, response);
			}
		}

		private void HandleApiError(int requestID, VKError error)
		{
			if(this.OnApiError != null)
			{
				this.OnApiError(requestID, error);
			}
		}
	}
}
