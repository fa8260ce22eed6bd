/*
 * Sends apps.deleteAppRequests to VK with no parameters. It completes once the response arrives,
 * whether or not the call failed, and nothing is parsed or reported back.
 */
using SimpleJSON;
using UnityEngine;

using VK = UnityVKPluginNS.VKSdk;
using VKResponse = UnityVKPluginNS.VKResponse;
using VKError = UnityVKPluginNS.VKError;

namespace Social.VkontakteNS
{
	public class VKDeleteRequestsCommand : SNBaseCommand
	{
		public VKDeleteRequestsCommand()
		{}
		
		public override void Run()
		{
			VK.instance.Request("apps.deleteAppRequests", null, OnRequestComplete);
		}
		
		#region implemented abstract members of SNBaseCommand
		
		protected override void OnClear()
		{}
		
		protected override void OnComplete()
		{}
		
		#endregion
		
		private void OnRequestComplete(VKResponse response, VKError error)
		{
			// No parser is given, so the helper only logs unexpected errors before completing.
			VKParseUtils.OnRequestComplete(response, error, "[VKDeleteRequestsCommand]", null, () => CallComplete());
		}
	}
}
