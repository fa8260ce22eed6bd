/*
 * Runs VK authorization with the needed permissions. When the SDK raises OnAuthComplete, the
 * caller gets the current access token string, or null when the SDK holds no token.
 */
using System;
using UnityEngine;

using VK = UnityVKPluginNS.VKSdk;
using VKAccessToken = UnityVKPluginNS.VKAccessToken;

namespace Social.VkontakteNS
{
	public class VKLoginCommand : SNBaseCommand
	{
		private const float AFTER_PAUSE_DELAY = 0.4f;
        
        private Action<string> mOnComplete;

		private string[] mNeededPermissions;

		public VKLoginCommand(Action<string> onComplete, string[] neededPermissions)
        {
            mOnComplete = onComplete;

			mNeededPermissions = neededPermissions;
        }

        public override void Run()
        {
			// The handler is attached before Authorize so a callback raised during the call is not
			// missed. It is detached in OnClear so later auth events from the shared SDK don't
			// reach a cleared command.
			VK.instance.OnAuthComplete += OnAuthComplete;
			VK.instance.Authorize(mNeededPermissions);
        }
        
        protected override void OnComplete()
        {
			string token = null;
			if (VK.instance.accessToken != null)
			{
				token = VK.instance.accessToken.accessToken;
			}

			mOnComplete(token);
        }

        protected override void OnClear()
        {
            mOnComplete = null;
			mNeededPermissions = null;

			VK.instance.OnAuthComplete -= OnAuthComplete;
        }
        
        //-------------------------------------------------------------
        // EVENT HANDLERS
        //-------------------------------------------------------------

		private void OnAuthComplete(bool success, VKAccessToken token)
        {
			CallComplete();
        }
	}
}
