/*
 * Builds VKSendRequestCommand objects for help, reminder and invite requests. Each one fills the
 * [USER_ID] or [SKILL_ID] markers in constant templates by string replacement. The user ID is
 * taken from the current VK access token, so all three builders need a logged-in user.
 */
using System;
using System.Collections.Generic;

using VK = UnityVKPluginNS.VKSdk;

namespace Social.VkontakteNS
{
    public static class VKSendRequestBuilder
    {
        private const string KEY_SKILL_ID = "[SKILL_ID]";
        private const string KEY_USER_ID = "[USER_ID]";

        /// <summary>
        /// Concatenation of the constants makes this vk_send_help_request_from_[USER_ID], and the
        /// marker is replaced with the sender's ID, not the receiver's.
        /// </summary>
        private const string KEY_SEND_HELP_VIRAL_KEY = "vk_send_help_request_from_" + KEY_USER_ID;
        private const string KEY_SEND_HELP_REQ_NAME = "skill_" + KEY_SKILL_ID;

        private const string LOC_KEY_SEND_HELP = "ET_SOCIAL_ONLY_VK_SEND_HELP_SKILL_" + KEY_SKILL_ID;
        private const string LOC_KEY_REMINDER = "ET_REMINDER_MESSAGE";

        private const string KEY_REMINDER_VIRAL_KEY = "vk_reminder_from_" + KEY_USER_ID;
        private const string KEY_REMINDER_REQ_NAME = "reminder";

        private const string KEY_INVITE_REQ_NAME = "invite";
        private const string KEY_INVITE_VIRAL_KEY = "invite_from_" + KEY_USER_ID;

        public static VKSendRequestCommand CreateSendHelpRequest(string userID, int skillID)
        {
            // For skillID 3, the localization key becomes ET_SOCIAL_ONLY_VK_SEND_HELP_SKILL_3 and
            // the request name becomes skill_3.
            string message = FCLocalization.instance.GetStr(LOC_KEY_SEND_HELP.Replace(KEY_SKILL_ID, skillID.ToString()));
            string reqName = KEY_SEND_HELP_REQ_NAME.Replace(KEY_SKILL_ID, skillID.ToString());
            string viralKey = KEY_SEND_HELP_VIRAL_KEY.Replace(KEY_USER_ID, VK.instance.accessToken.userId);

            return new VKSendRequestCommand(userID, message, false, reqName, viralKey);
        }

        public static VKSendRequestCommand CreateReminder(string userID)
        {
            string message = FCLocalization.instance.GetStr(LOC_KEY_REMINDER);
            string viralKey = KEY_REMINDER_VIRAL_KEY.Replace(KEY_USER_ID, VK.instance.accessToken.userId);

            return new VKSendRequestCommand(userID, message, false, KEY_REMINDER_REQ_NAME, viralKey);
        }

        public static VKSendRequestCommand CreateInvite(SNInviteParams inviteParams, Action<IList<string>> onInvite)
        {
            string viralKey = KEY_INVITE_VIRAL_KEY.Replace(KEY_USER_ID, VK.instance.accessToken.userId);

            // Only the first inviting friend is sent, so the list must hold at least one ID. The
            // request is marked as an invite and carries onInvite.
            return new VKSendRequestCommand(inviteParams.invitingFriends[0], inviteParams.postingMessage, true, KEY_INVITE_REQ_NAME, viralKey, onInvite);
        }
    }
}
