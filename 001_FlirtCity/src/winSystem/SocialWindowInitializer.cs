/*
 * Registers a window whose prefab is loaded lazily from Resources, at a path that the social
 * network settings give for SocialWindowName. The window type is taken from that prefab.
 */
using UnityEngine;

namespace winSystem
{
	public class SocialWindowInitializer: WindowToRegister
	{
		public string SocialWindowName;

		private BaseWindow mInstance = null;
		private BaseWindow mPrefab = null;

		public override BaseWindow.EType windowType {
			get {
				CheckPrefabLoading();
				// If loading fails the type is None; because mPrefab stays null, the load is tried
				// again on the next access.
				if(null == mPrefab)
				{
					return BaseWindow.EType.None;
				}
				
				return mPrefab.windowType;
			}
		}

		protected override BaseWindow GetWindowPrefab ()
		{
			CheckPrefabLoading();
			return mPrefab;
		}
		
		protected override bool resetTransform {
			get {
				return false;
			}
		}
		
		protected override bool setLayerRecursive {
			get {
				return true;
			}
		}

		private void CheckPrefabLoading()
		{
			if(null == mPrefab)
			{
				string prefabName = Social.SNSettings.instance.GetSocialResourcePath(SocialWindowName);
				mPrefab = Resources.Load<BaseWindow>(prefabName);
			}
		}
	}
}
