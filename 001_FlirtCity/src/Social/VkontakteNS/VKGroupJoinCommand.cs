/*
 * Asks VK to join a group through groups.join and reports the group ID with the outcome to the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKGroupJoinCommand : SNBaseCommand
	{
		private Action<string, bool> mOnComplete;

		/// <summary>
		/// True only when VK answers exactly 1. On an error Parse is skipped and this stays false.
		/// </summary>
		private bool mSuccess;

		private string mGroupID;

		public VKGroupJoinCommand(string groupID, Action<string, bool> onComplete)
		{
			mGroupID = groupID;

			mOnComplete = onComplete;
		}

		public override void Run()
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("group_id", mGroupID);

			VK.instance.Request("groups.join", parameters, OnRequestComplete);
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}

		protected override void OnComplete()
		{
			// The callback given to the constructor must be non-null. It receives the group ID
			// even when joining failed.
			mOnComplete(mGroupID, mSuccess);
		}

		private void OnRequestComplete(VKResponse response, VKError error)
		{
			VKParseUtils.OnRequestComplete(response, error, "[VKGroupJoinCommand]", Parse, () => CallComplete());
		}

		private void Parse(JSONNode json)
		{
			mSuccess = json.AsInt == 1;
		}
	}
}
