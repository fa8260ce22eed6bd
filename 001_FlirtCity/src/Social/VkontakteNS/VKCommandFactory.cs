/*
 * Maps the generic social-network requests onto VK command objects. Each getter builds a new
 * command that holds the caller's callback, and nothing is sent until Run is called on it. Invite,
 * reminder and help requests all come from VKSendRequestBuilder as VKSendRequestCommand instances
 * that differ only in text and keys. The empty command is the shared SNCallbackCommand type, not a
 * VK one.
 */
using System.Collections.Generic;
using SimpleJSON;

using VK = UnityVKPluginNS.VKSdk;

namespace Social.VkontakteNS
{
	public class VKCommandFactory : ISNBaseFactory
	{
        public SNBaseCommand GetInstalledFriends(System.Action<IList<string>> onComplete)
        {
            return new VKInstalledFriendsCommand(onComplete);
        }

        public SNBaseCommand GetFriendsToInvite(System.Action<IList<SNInviteFriend>> onComplete)
        {
			return new VKFriendsToInviteCommand(onComplete);
		}

        public SNBaseCommand GetEmpty(System.Action onComplete)
        {
            return new SNCallbackCommand(onComplete);
        }

        public SNBaseCommand GetInit(System.Action<bool> onComplete, string[] neededPermissions)
		{
            return new VKInitCommand(onComplete, neededPermissions);
		}

        public SNBaseCommand GetLogin(System.Action<string> onComplete, string[] neededPermissions)
        {
            return new VKLoginCommand(onComplete, neededPermissions);
        }

        public SNBaseCommand GetLogout(System.Action onComplete)
        {
            return new VKLogoutCommand(onComplete);
        }

        public SNBaseCommand GetDeleteRequest()
        {
            return new VKDeleteRequestsCommand();
        }

        /// <summary>
        /// Only the first ID in inviteParams.invitingFriends is invited, and a current VK access
        /// token is needed to build the viral key.
        /// </summary>
        public SNBaseCommand GetInvite(SNInviteParams inviteParams, System.Action<IList<string>> onInvited)
        {
            return VKSendRequestBuilder.CreateInvite(inviteParams, onInvited);
        }

        /// <summary>
        /// Passes this same factory into the permissions command along with the requested
        /// permission names.
        /// </summary>
        public SNBaseCommand GetPermissions(string[] perms)
        {
            return new VKPermissionsCommand(perms, this);
        }

        public SNBaseCommand GetUserInfo(System.Action<SNUserData> onComplete)
		{
            return new VKGetUserInfoCommand(onComplete);
		}

        public SNBaseCommand GetMakePost(SNPostData postData, System.Action<bool> onComplete)
        {
            return new VKMakePostCommand(postData, onComplete);
        }

        public SNBaseCommand GetSendReminder(string recieverID)
        {
            return VKSendRequestBuilder.CreateReminder(recieverID);
        }

        /// <summary>
        /// skillID selects both the localized message key and the request name; for example, 3
        /// gives the name skill_3.
        /// </summary>
        public SNBaseCommand GetSendHelp(string recieverID, int skillID)
        {
            return VKSendRequestBuilder.CreateSendHelpRequest(recieverID, skillID);
        }
	}
}
