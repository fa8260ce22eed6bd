/*
 * Initializes the VK SDK with the given permissions and completes when the SDK raises
 * OnInitComplete. Success is then read from VK.instance.initialized, not from the event's flag.
 */
using System;
using UnityEngine;

using VK = UnityVKPluginNS.VKSdk;
using VKAccessToken = UnityVKPluginNS.VKAccessToken;

namespace Social.VkontakteNS
{
	public class VKInitCommand : SNInitCommand
    {
		private string[] mPermissions;

		public VKInitCommand(Action<bool> onComplete, string[] permissions) : base(onComplete)
		{
			mPermissions = permissions;
		}

        public override void Run()
        {
			// Subscribing before Init means an init that finishes at once still reaches this
			// command. OnClear removes the handler again.
			VK.instance.OnInitComplete += OnInitComplete;
			VK.instance.Init("YOUR_VK_APP_ID", mPermissions);
        }

        protected override bool initedSuccessful
        {
            get
            {
                return VK.instance.initialized;
            }
        }

		protected override void OnClear()
		{
			base.OnClear();

			mPermissions = null;

			VK.instance.OnInitComplete -= OnInitComplete;
		}

		private void OnInitComplete(bool success, VKAccessToken token)
		{
			CallComplete();
		}
	}
}
