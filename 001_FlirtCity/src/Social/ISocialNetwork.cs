/*
 * Social network facade over login, friend loading, invites, posts and help requests, with results
 * delivered through callbacks and events rather than return values. It extends IDataContainer, so
 * implementations also provide Reset. Loading state is exposed both as the isLoadingInProgress
 * flag and as the OnLoadingStarted and OnLoadingFinished events, and invite results arrive through
 * OnFriendsInvited.
 */
using System;
using System.Collections.Generic;

namespace Social
{
	public interface ISocialNetwork : IDataContainer
	{
		void Init( Action<bool> onInitComplete );
		void Login( Action<string> onLoginComplete );
		void Logout( Action onLogoutComplete );
		void DeleteSocialRequests();
		void SendHelp(string recieverID, int skillID);
		void SendReminder(string recieverID);
		void LoadAllFriends( Action onLoadFriendsComplete );
		IEnumerable<SNInviteFriend> allInviteFriends{ get; }
		IEnumerable<string> allInstalledFriends{ get; }
		void LoadUserData(Action<SNUserData> onUserLoadComplete);
		void MakePost(SNPostData postData, Action<bool> onComplete);
		void ShowInviteDialog(string[] excludeIDs, string title, string message);
		void InviteFriends(string[] friendsIds, string title, string message);
		
		bool isSessionValid{ get; }
		event Action OnLoadingStarted;
		event Action OnLoadingFinished;
		bool isLoadingInProgress{ get; }
		event Action< IList<string> > OnFriendsInvited;
		bool isRealNetwork{ get; }
		string accessToken{ get; }
		string name{ get; }
		bool IsInited();
	}
}
