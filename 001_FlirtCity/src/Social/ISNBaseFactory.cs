/*
 * Builds social-network SNBaseCommand objects, one method per operation: friend lists, init,
 * login, logout, invites, permissions, user info, posts, reminders and help. Most methods take a
 * callback that delivers the result, but GetDeleteRequest, GetPermissions, GetSendReminder and
 * GetSendHelp take none.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Social
{
	public interface ISNBaseFactory
	{
		SNBaseCommand GetInstalledFriends( Action< IList< string > > onComplete );
		SNBaseCommand GetFriendsToInvite( Action< IList< SNInviteFriend > > onComplete );
		SNBaseCommand GetEmpty( Action onComplete );
		SNBaseCommand GetInit( Action< bool > onComplete, string[] neededPermissions );
		SNBaseCommand GetLogin( Action< string > onComplete, string[] neededPermissions );
		SNBaseCommand GetLogout( Action onComplete );
		SNBaseCommand GetDeleteRequest();
		SNBaseCommand GetInvite( SNInviteParams inviteParams, Action<IList<string>> onInvited );
		SNBaseCommand GetPermissions( string[] perms );
		SNBaseCommand GetUserInfo( Action< SNUserData > onComplete );
		SNBaseCommand GetMakePost( SNPostData postData, Action< bool > onComplete );
		SNBaseCommand GetSendReminder( string recieverID );
		SNBaseCommand GetSendHelp( string recieverID, int skillID );
	}
}
