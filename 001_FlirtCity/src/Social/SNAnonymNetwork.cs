using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Social
{
	/// <summary>
	/// The network of a player without a social account (the "hermit" way). Its token comes from
	/// the game server (getAnonymousToken) once and is kept in FirstSessionData; it has no friends,
	/// posts or invites.
	/// </summary>
	public class SNAnonymNetwork : ISocialNetwork, IGetRequestAnswer
	{
		public const string NETWORK_NAME = "anonymous";

		private Action<string> mOnLoginComplete;

		public event Action OnLoadingStarted;
		public event Action OnLoadingFinished;
		public event Action<IList<string>> OnFriendsInvited;

		public bool isSessionValid { get { return FirstSessionData.HasAnonymToken(); } }
		public bool isLoadingInProgress { get { return false; } }
		public bool isRealNetwork { get { return false; } }
		public string name { get { return NETWORK_NAME; } }

		public string accessToken
		{
			get { return FirstSessionData.HasAnonymToken() ? FirstSessionData.GetAnonymToken() : null; }
		}

		public IEnumerable<SNInviteFriend> allInviteFriends { get { return new SNInviteFriend[0]; } }
		public IEnumerable<string> allInstalledFriends { get { return new string[0]; } }

		public bool IsInited()
		{
			return true;
		}

		public void Init(Action<bool> onInitComplete)
		{
			if (onInitComplete != null)
				onInitComplete(true);
		}

		public void Login(Action<string> onLoginComplete)
		{
			if (FirstSessionData.HasAnonymToken())
			{
				if (onLoginComplete != null)
					onLoginComplete(FirstSessionData.GetAnonymToken());
				return;
			}

			// One token request at a time; a second login waits for the same answer.
			bool requestSent = mOnLoginComplete != null;
			mOnLoginComplete += onLoginComplete;
			if (requestSent)
				return;

			SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getAnonymousToken, HandleAnonymousToken);
			SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getAnonymousToken, this, "device_id", SystemInfo.deviceUniqueIdentifier);
		}

		private void HandleAnonymousToken(JSONNode answer)
		{
			string token = answer["body"]["token"].Value;
			if (!string.IsNullOrEmpty(token))
				FirstSessionData.SetAnonymToken(token);
		}

		bool IGetRequestAnswer.isDestroyable { get { return false; } }

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getAnonymousToken, null);
			Action<string> onComplete = mOnLoginComplete;
			mOnLoginComplete = null;
			// An error leaves no token, so the caller sees a failed login.
			if (onComplete != null)
				onComplete(errorCode == 0 ? accessToken : null);
		}

		public void Logout(Action onLogoutComplete)
		{
			SaveCalls.Call(onLogoutComplete);
		}

		public void DeleteSocialRequests()
		{}

		public void SendHelp(string recieverID, int skillID)
		{}

		public void SendReminder(string recieverID)
		{}

		public void LoadAllFriends(Action onLoadFriendsComplete)
		{
			SaveCalls.Call(onLoadFriendsComplete);
		}

		/// <summary>
		/// The profile is what the player chose in the first session: the sex and the hermit name.
		/// </summary>
		public void LoadUserData(Action<SNUserData> onUserLoadComplete)
		{
			SNUserData userData = new SNUserData();
			userData.male = FirstSessionData.GetAnonymSexIsMale();
			userData.firstName = FirstSessionData.hermitName;
			if (onUserLoadComplete != null)
				onUserLoadComplete(userData);
		}

		public void MakePost(SNPostData postData, Action<bool> onComplete)
		{
			if (onComplete != null)
				onComplete(false);
		}

		public void ShowInviteDialog(string[] excludeIDs, string title, string message)
		{}

		public void InviteFriends(string[] friendsIds, string title, string message)
		{}

		public void Reset()
		{
			mOnLoginComplete = null;
			OnLoadingStarted = null;
			OnLoadingFinished = null;
			OnFriendsInvited = null;
		}
	}
}
