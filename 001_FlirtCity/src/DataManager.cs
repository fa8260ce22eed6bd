using System;
using System.Collections.Generic;
using dlc;
using UnityEngine;

/// <summary>
/// Game content that comes from outside the code. Init, given the game server URL, reads the
/// bundle config from the server (sysMetaInfoMobile), then the sprite collection info, starts the
/// shop configs and raises OnInit. LoadServerBundles then downloads the bundles a loading step
/// needs, with the progress in loadedSize of overallSize bytes.
/// </summary>
public class DataManager : IDataContainer
{
	/// <summary>
	/// Loading steps in order; each includes the ones before it.
	/// </summary>
	public enum EBundleLoadFilter
	{
		None,
		FirstSessionUserSex,
		FirstSession,
		All,
	}

	private const int LOW_PRIORITY_DOWNLOADS = 1;
	private const int FAST_DOWNLOADS = 4;

	private GameConfigLoader mConfigLoader;
	private bool mInitInProgress;
	private bool mInited;

	private EBundleLoadFilter mLoadingFilter = EBundleLoadFilter.None;
	private HashSet<string> mLoadingBundles = new HashSet<string>();
	private HashSet<string> mLoadedBundles = new HashSet<string>();
	private int mLoadGeneration;

	public event Action OnInit;

	public bool isInited { get { return mInited; } }

	public EBundleLoadFilter bundlesLoadedState { get; private set; }

	public bool isAllBundlesLoaded { get { return bundlesLoadedState == EBundleLoadFilter.All; } }

	public bool isBundlesLoading { get { return mLoadingBundles.Count > 0; } }

	public int loadedSize { get; private set; }

	public int overallSize { get; private set; }

	public void Init(string serverURL)
	{
		if (mInited)
		{
			SaveCalls.Call(OnInit);
			return;
		}
		if (mInitInProgress)
			return;

		mInitInProgress = true;
		mConfigLoader = new GameConfigLoader();
		mConfigLoader.Run(success => OnConfigLoaded(serverURL, success));
	}

	private void OnConfigLoaded(string serverURL, bool success)
	{
		if (!mInitInProgress)
			return;

		Singleton<BundleManager>.instance.Init(serverURL, mConfigLoader.bundles);
		mConfigLoader = null;

		// The shop configs do not hold up the start: a missing one leaves its items undrawn.
		ShopXMLLoader.Instance.Load(OnShopConfigsLoaded);
		CollectionManager.Init(OnCollectionsInfoLoaded);
	}

	private void OnShopConfigsLoaded()
	{
		Debug.Log("[DataManager] shop configs loaded");
	}

	private void OnCollectionsInfoLoaded()
	{
		if (!mInitInProgress)
			return;

		mInitInProgress = false;
		mInited = true;
		SaveCalls.Call(OnInit);
	}

	/// <summary>
	/// Everything, for the regular game; lowPriority downloads one bundle at a time.
	/// </summary>
	public void LoadServerBundles(bool lowPriority)
	{
		Singleton<BundleManager>.instance.maxParallelDownloads = lowPriority ? LOW_PRIORITY_DOWNLOADS : FAST_DOWNLOADS;
		StartLoading(EBundleLoadFilter.All, Singleton<User>.instance.playerData.sex);
	}

	/// <summary>
	/// The first-session bundles: those of the player's sex, or with isFirstSession all the first
	/// session needs. isUpdate fetches bundles whose cached version is old again.
	/// </summary>
	public void LoadServerBundles(bool isFirstSession, bool isUpdate, bool isMale = false)
	{
		if (isFirstSession)
			isMale = Singleton<User>.instance.playerData.sex;
		StartLoading(isFirstSession ? EBundleLoadFilter.FirstSession : EBundleLoadFilter.FirstSessionUserSex, isMale);
	}

	public void OnEnterFastLoadingMode()
	{
		Singleton<BundleManager>.instance.maxParallelDownloads = FAST_DOWNLOADS;
	}

	private void StartLoading(EBundleLoadFilter filter, bool isMale)
	{
		if (filter <= bundlesLoadedState)
			return;

		if (filter > mLoadingFilter)
			mLoadingFilter = filter;

		List<string> toLoad = new List<string>();
		foreach (BundleMeta meta in Singleton<BundleManager>.instance.allBundles)
		{
			if (!IsInFilter(meta.category, filter, isMale))
				continue;
			if (mLoadedBundles.Contains(meta.name) || mLoadingBundles.Contains(meta.name))
				continue;
			toLoad.Add(meta.name);
			mLoadingBundles.Add(meta.name);
			overallSize += meta.size;
		}

		int generation = mLoadGeneration;
		foreach (string bundleName in toLoad)
		{
			string name = bundleName;
			int size = GetSize(name);
			Singleton<BundleManager>.instance.Fetch(name, success => OnBundleLoaded(generation, name, size, success));
		}

		CheckLoadingComplete();
	}

	private void OnBundleLoaded(int generation, string bundleName, int size, bool success)
	{
		// A bundle of a load that a reset dropped is ignored.
		if (generation != mLoadGeneration || !mLoadingBundles.Remove(bundleName))
			return;

		// A failed bundle counts as done: it loads as blank when used.
		mLoadedBundles.Add(bundleName);
		loadedSize += size;
		CheckLoadingComplete();
	}

	private void CheckLoadingComplete()
	{
		if (mLoadingBundles.Count > 0)
			return;

		if (mLoadingFilter > bundlesLoadedState)
			bundlesLoadedState = mLoadingFilter;
		loadedSize = 0;
		overallSize = 0;
	}

	private int GetSize(string bundleName)
	{
		foreach (BundleMeta meta in Singleton<BundleManager>.instance.allBundles)
		{
			if (meta.name == bundleName)
				return meta.size;
		}
		return 0;
	}

	private static bool IsInFilter(BundleMeta.ECategory category, EBundleLoadFilter filter, bool isMale)
	{
		switch (filter)
		{
			case EBundleLoadFilter.FirstSessionUserSex:
				return category == (isMale ? BundleMeta.ECategory.FirstSessionMale : BundleMeta.ECategory.FirstSessionFemale);
			case EBundleLoadFilter.FirstSession:
				return category == BundleMeta.ECategory.FirstSession ||
					category == (isMale ? BundleMeta.ECategory.FirstSessionMale : BundleMeta.ECategory.FirstSessionFemale);
			case EBundleLoadFilter.All:
				return true;
			default:
				return false;
		}
	}

	public void Reset()
	{
		mLoadGeneration++;
		mInitInProgress = false;
		mInited = false;
		mConfigLoader = null;
		mLoadingFilter = EBundleLoadFilter.None;
		bundlesLoadedState = EBundleLoadFilter.None;
		mLoadingBundles.Clear();
		mLoadedBundles.Clear();
		loadedSize = 0;
		overallSize = 0;
		GameConfigLoader.Reset();
		Singleton<BundleManager>.instance.Reset();
	}
}
