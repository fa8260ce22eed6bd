/*
 * Clients declare whether they need bundle assets and receive loaded assets by bundle name.
 */
using UnityEngine;

namespace dlc
{
	public interface ILoadingBundleClient
	{
		bool needAssetsFromBundle { get; }
		void OnLoadingComplete(string bundleName, Object assetObj);
	}
}
