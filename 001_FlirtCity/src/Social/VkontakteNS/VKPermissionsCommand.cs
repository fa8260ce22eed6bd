/*
 * Reads the user's app permissions from VK as one integer bit mask and decodes it with
 * VKPermissions into names. Each name is added through AddPermission, and the command then
 * finishes through the base OnRequestCompleted.
 */
using UnityEngine;
using System.Collections.Generic;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;
using VKPermissions = UnityVKPluginNS.VKPermissions;

namespace Social.VkontakteNS
{
	public class VKPermissionsCommand : SNPermissionsCommand
	{
		public VKPermissionsCommand(string[] perms, ISNBaseFactory factory) : base(perms, factory)
		{}

		public override void Run()
		{
			// Without an access token there is no user ID to ask about, so the command completes
			// at once with no permissions added.
			if (VK.instance.accessToken == null)
			{
				CallComplete();
				return;
			}
			
			var parameters = new Dictionary<string, string>();
			parameters.Add("user_id", VK.instance.accessToken.userId);
			
			VK.instance.Request("account.getAppPermissions", parameters, OnRequestCompleted);
		}

		private void OnRequestCompleted(VKResponse response, VKError error)
		{
			VKParseUtils.OnRequestComplete(response, error, "[VKPermissionsCommand]", Parse, () => OnRequestCompleted());
		}
		
		private void Parse(SimpleJSON.JSONNode json)
		{
			int permissionsBitMask = json.AsInt;
			string[] permissions = VKPermissions.ParseVkPermissionsFromInteger(permissionsBitMask);
			foreach (string permission in permissions)
			{
				AddPermission(permission);
			}
		}
	}
}
