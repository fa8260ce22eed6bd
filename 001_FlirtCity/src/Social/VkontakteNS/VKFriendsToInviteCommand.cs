/*
 * Fetches up to 500 invitable VK friends with their photo_50 picture. Each one becomes an
 * SNInviteFriend handed to the base class through AddInvitableFriend, and then the command
 * completes.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKFriendsToInviteCommand : SNFriendsToInviteCommand
	{
		private const int MAX_SHOW_FRIENDS_COUNT = 500;

		public VKFriendsToInviteCommand(Action<IList<SNInviteFriend>> onComplete) : base(onComplete)
		{}

		public override void Run()
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("extended", "1");
			parameters.Add("fields", "photo_50");
			parameters.Add("type", "invite");
			parameters.Add("count", MAX_SHOW_FRIENDS_COUNT.ToString());


			VK.instance.Request("apps.getFriendsList", parameters, OnRequestComplete);
		}

		private void OnRequestComplete(VKResponse response, VKError error)
		{
			// Parse runs only when VK returned no error, but the command completes either way, so
			// a failed call completes with no friends added.
			VKParseUtils.OnRequestComplete(response, error, "[VKFriendsToInviteCommand]", Parse, () => CallComplete());
		}

		private void Parse(JSONNode json)
		{
			var jArray = json["items"].AsArray;
			foreach (JSONNode jItem in jArray)
			{
				string id = jItem["id"];
				string photoURL = jItem["photo_50"];
				// The display name is first_name and last_name joined by one space; for example,
				// Ann and Lee give "Ann Lee".
				string userName = jItem["first_name"] + " " + jItem["last_name"];

				SNInviteFriend friend = new SNInviteFriend(id, userName, photoURL);
				AddInvitableFriend(friend);
			}
		}
	}
}
