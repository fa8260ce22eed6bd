/*
 * Sends one apps.sendRequest to a single user, as an invite or a plain request, with the given
 * text, name and key. A nonzero answer marks it as sent. On completion, an invite that was sent
 * reports the one receiver ID to mOnInvited, while plain requests and failures report nothing.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKSendRequestCommand : SNBaseCommand
    {
        private readonly string mUserID;
        private readonly string mText;
        private readonly bool mIsInvite;
        private readonly string mReqName;
        private readonly string mViralKey;

        /// <summary>
        /// Stays false on any error, because the parser is then skipped.
        /// </summary>
        private bool mSentSuccessful;

        private Action<IList<string>> mOnInvited;

        public VKSendRequestCommand(string userID, string text, bool isInvite, string reqName, string viralKey, Action<IList<string>> onInvited = null)
        {
            mUserID = userID;
            mText = text;
            mIsInvite = isInvite;
            mReqName = reqName;
            mViralKey = viralKey;
            mOnInvited = onInvited;
        }

        public override void Run()
        {
			var parameters = new Dictionary<string, string>();
			parameters.Add ("user_id", mUserID);
			parameters.Add ("text", mText);
			string type = mIsInvite ? "invite" : "request";
			parameters.Add ("type", type);
			parameters.Add ("name", mReqName);
			parameters.Add ("key", mViralKey);

			VK.instance.Request("apps.sendRequest", parameters, OnRequestComplete);
        }

        protected override void OnClear()
        {
            mOnInvited = null;
        }

        protected override void OnComplete()
        {		
            if (mIsInvite && mSentSuccessful)
            {
                // The callback gets a one-element list; for example, receiver 12345 gives a list
                // holding "12345".
                SaveCalls.Call(mOnInvited, new string[] { mUserID });
            }
        }

		private void OnRequestComplete(VKResponse response, VKError error)
		{
			VKParseUtils.OnRequestComplete(response, error, "[VKSendRequestCommand]", ParseRequest, () => CallComplete());
		}

		private void ParseRequest(JSONNode json)
		{
			int send_code = json.AsInt;
			// Any nonzero code counts as sent, and 0 counts as a failure.
			mSentSuccessful = send_code != 0;
		}
    }
}
