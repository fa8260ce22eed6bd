/*
 * Opens the VK share dialog filled in from SNPostData. The post counts as successful only when the
 * dialog reports the status success.
 */
using System;
using System.Collections.Generic;

using VK = UnityVKPluginNS.VKSdk;
using VKShareDialogResult = UnityVKPluginNS.VKShareDialogResult;

namespace Social.VkontakteNS
{
	public class VKMakePostCommand : SNMakePostCommand
	{
		public VKMakePostCommand(SNPostData postData, Action<bool> onComplete) : base(postData, onComplete)
        {}

        public override void Run()
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			
			//if user id is empty, use current logged user id
			if (string.IsNullOrEmpty(postData.userID))
			{
				// This writes back into postData, so the caller's object keeps the filled-in ID,
				// and an access token is required.
				postData.userID = VK.instance.accessToken.userId;
			}
			
			parameters.Add("userID", postData.userID);
			
			//if picture url starts with "photo", 
			if (postData.picture.StartsWith("photo"))
			{
				parameters.Add("photo", postData.picture);
			}
			else 
			{
				parameters.Add("photoFile", postData.picture);
			}
			
			parameters.Add("link", postData.link);
			parameters.Add("linkCaption", postData.linkCaption);
			parameters.Add("text", postData.description);
			parameters.Add("title", postData.caption);

			VK.instance.OpenShareDialog(parameters, OnSharedDialogResult);
		}

		private void OnSharedDialogResult(VKShareDialogResult result)
		{
			SetIsPostedSuccessful(result.status == "success");
			
			CallComplete();
		}
	}
}
