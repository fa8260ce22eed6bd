/*
 * Lists up to 997 friend IDs from apps.getFriendsList with type request. Each ID is passed to the
 * base class through AddFriendID before the command completes.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKInstalledFriendsCommand : SNInstalledFriendsCommand
	{
		private const int MAX_FRIENDS_COUNT = 997;

		public VKInstalledFriendsCommand(Action<IList<string>> onComplete) : base(onComplete)
        {}

		public override void Run()
		{
			var parameters = new Dictionary<string, string>();
			parameters.Add("type", "request");
			parameters.Add("count", MAX_FRIENDS_COUNT.ToString());

			VK.instance.Request("apps.getFriendsList", parameters, OnRequestComplete);
		}

		private void OnRequestComplete(VKResponse response, VKError error)
		{
			VKParseUtils.OnRequestComplete(response, error, "[VKInstalledFriendsCommand]", Parse, () => CallComplete());
		}

		private void Parse(JSONNode json)
		{
			JSONArray jSender = json["items"].AsArray;
			foreach (JSONNode jsonNode in jSender)
			{
				// Items are read as bare values, so each adds its string form; for example, 12345
				// adds "12345". On an error nothing is added, but the command still completes.
				AddFriendID(jsonNode.Value);
			}
		}
	}
}
