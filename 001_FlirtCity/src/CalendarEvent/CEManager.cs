using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalendarEvent
{
	/// <summary>
	/// Calendar events (holiday decorations and offers). Their graphics come in bundles; while any
	/// is loading, isLoadingGraphic is true, and OnLoadingGraphicComplete fires when the last one
	/// arrives. The start waits for it.
	/// </summary>
	public class CEManager : Singleton<CEManager>, IDataContainer, dlc.ILoadingBundleClient
	{
		private HashSet<string> mLoadingBundles = new HashSet<string>();
		private Dictionary<string, UnityEngine.Object> mGraphics = new Dictionary<string, UnityEngine.Object>();

		public event Action OnLoadingGraphicComplete;

		public bool isLoadingGraphic { get { return mLoadingBundles.Count > 0; } }

		bool dlc.ILoadingBundleClient.needAssetsFromBundle { get { return true; } }

		void dlc.ILoadingBundleClient.OnLoadingComplete(string bundleName, UnityEngine.Object assetObj)
		{
			if (!mLoadingBundles.Remove(bundleName))
				return;
			mGraphics[bundleName] = assetObj;
			if (mLoadingBundles.Count == 0)
				SaveCalls.Call(OnLoadingGraphicComplete);
		}

		public void Reset()
		{
			mLoadingBundles.Clear();
			mGraphics.Clear();
		}
	}
}
