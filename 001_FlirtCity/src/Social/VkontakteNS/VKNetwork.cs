/*
 * Adapts the VK SDK to the generic social-network base. It supplies the VK command factory and
 * permission set, reports SDK state through the overridden properties, and adds group join and
 * membership checks as queued commands. Token expiry raised by the SDK is forwarded to the static
 * OnTokenHasExpired event, so listeners need no reference to the instance.
 */
using System;

using VK = UnityVKPluginNS.VKSdk;
using VKAccessToken = UnityVKPluginNS.VKAccessToken;

namespace Social.VkontakteNS
{
	public class VKNetwork : SNBaseNetwork
    {
        public static event Action OnTokenHasExpired;

        protected override bool initialized
        {
            get
            {
                return VK.instance.initialized;
            }
        }

        public override bool isSessionValid
        {
            get
            {
                return VK.instance.isLoggedIn;
            }
        }

        public override bool isRealNetwork
        {
            get
            {
                return true;
            }
        }

		public override string accessToken
		{
			get
			{
			var vkAccessToken = VK.instance.accessToken;
				if (vkAccessToken == null)
				{
					return null;
				}

				return vkAccessToken.accessToken;
			}
		}
		
		public override string name
		{
			get
			{
				return "vk";
			}
		}

		public VKNetwork() : base(new VKCommandFactory(), new VKCommandPermissions(), new SNBaseFriends())
        {
            VK.instance.OnTokenHasExpired += HandleOnTokenHasExpired;
        }

        public override void Reset()
        {
            base.Reset();

            // After the base reset, this clears the callbacks held by the shared SDK instance.
            VK.instance.ClearAllCallbacks();
        }

        public void JoinGroup(string groupID, Action<string, bool> onComplete)
		{
			SNBaseCommand cmd = new VKGroupJoinCommand(groupID, onComplete);
			AddCommand(cmd);
		}

        public void IsGroupMember(string groupID, Action<string, bool> onComplete)
		{
			// The user ID is read from the access token when this method is called, so the user
			// must already be logged in.
			SNBaseCommand cmd = new VKGroupIsMemberCommand(VK.instance.accessToken.userId, groupID, onComplete);
			AddCommand(cmd);
		}

        private void HandleOnTokenHasExpired(VKAccessToken token)
        {
            SaveCalls.Call(OnTokenHasExpired);
        }
	}
}
