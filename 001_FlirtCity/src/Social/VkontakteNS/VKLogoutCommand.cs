/*
 * Forces a VK logout and completes right away inside Run, without waiting for any SDK event; the
 * callback gets no result.
 */
using System;
using UnityEngine;

using VK = UnityVKPluginNS.VKSdk;

namespace Social.VkontakteNS
{
	public class VKLogoutCommand : SNBaseCommand
	{
		private Action mOnComplete;

		public VKLogoutCommand(Action onComplete)
		{
			mOnComplete = onComplete;
		}

		public override void Run()
		{
			VK.instance.ForceLogout();
			
			CallComplete();
		}

		protected override void OnClear()
		{
			mOnComplete = null;
		}

		protected override void OnComplete()
		{
			mOnComplete();
		}
	}
}
