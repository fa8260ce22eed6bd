/*
 * Asks VK whether one user belongs to one group and reports the group ID with a yes or no answer
 * to the caller's callback.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKGroupIsMemberCommand : SNBaseCommand
	{
		private Action<string, bool> mOnComplete;
		
		/// <summary>
		/// Stays false unless Parse sees exactly 1, so any error or unexpected answer is reported
		/// as not a member.
		/// </summary>
		private bool mIsMember;
		
		private string mUserID;
		private string mGroupID;

		public VKGroupIsMemberCommand(string userID, string groupID, Action<string, bool> onComplete)
		{
			mUserID = userID;
			mGroupID = groupID;

			mOnComplete = onComplete;
		}

		public override void Run()
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("group_id", mGroupID);
			parameters.Add("user_id", mUserID);
			
			VK.instance.Request("groups.isMember", parameters, OnRequestComplete);
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}

		protected override void OnComplete()
		{
			// Invokes the callback without a null check, so the constructor must receive one and
			// this must run before OnClear drops it.
			mOnComplete(mGroupID, mIsMember);
		}

		private void OnRequestComplete(VKResponse response, VKError error)
		{
			VKParseUtils.OnRequestComplete(response, error, "[VKGroupIsMemberCommand]", Parse, () => CallComplete());
		}

		private void Parse(JSONNode json)
		{
			mIsMember = json.AsInt == 1;
		}
	}
}
