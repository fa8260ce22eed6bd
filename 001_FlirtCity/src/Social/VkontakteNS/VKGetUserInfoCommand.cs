/*
 * Requests a VK profile through users.get with the bdate, sex and photo_50 fields. It builds one
 * SNUserData from the first array element and stores it with SetUserData before completing.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKGetUserInfoCommand : SNGetUserInfoCommand
	{
		public VKGetUserInfoCommand(Action<SNUserData> onComplete) : base(onComplete)
        {}

		public override void Run()
		{
			var parameters = new Dictionary<string, string>();
			string[] fields = new string[] {
				"bdate",
				"sex",
				"photo_50",
			};
			parameters.Add("fields", string.Join(",", fields));

			VK.instance.Request("users.get", parameters, OnRequestComplete);
		}

		private void OnRequestComplete(VKResponse response, VKError error)
		{
			VKParseUtils.OnRequestComplete(response, error, "[VKGetUserInfoCommand]", Parse, () => CallComplete());
		}

		private void Parse(JSONNode json)
		{
			JSONNode userNode = json.AsArray[0];

			SNUserData user = new SNUserData();
			user.id = userNode["id"];
			user.firstName = userNode["first_name"];
			user.lastName = userNode["last_name"];
			user.photoURL = userNode["photo_50"];
			// Only a sex value of exactly 2 sets male, so 1, 0 or a missing field all give false.
			user.male = userNode["sex"].AsInt == 2;
			// The email comes from the current access token, not from the response, so a token
			// must be present when parsing.
			user.email = VK.instance.accessToken.email;
			user.birthday = userNode["bdate"];

			SetUserData(user);
		}
	}
}
