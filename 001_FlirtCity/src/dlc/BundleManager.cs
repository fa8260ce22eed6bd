using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace dlc
{
	/// <summary>
	/// Downloads content bundles named by the config and hands their asset to the clients that
	/// asked. Downloads are kept in a cache folder under persistentDataPath, one file per bundle
	/// version. A text bundle gives a TextAsset of its bytes. Engine asset bundles cannot be opened
	/// here, so a collection bundle gives a blank collection object, and a bundle that cannot be
	/// had at all (unknown, or its download failed) loads as blank too.
	/// </summary>
	public class BundleManager : Singleton<BundleManager>, IDataContainer
	{
		private const string CACHE_FOLDER = "bundles";

		private class Download
		{
			public BundleMeta meta;
			public WWW www;
			public List<Action<bool>> onComplete = new List<Action<bool>>();
		}

		private class Request
		{
			public string name;
			public Type type;
			public ILoadingBundleClient client;
		}

		private Dictionary<string, BundleMeta> mBundles = new Dictionary<string, BundleMeta>();
		private Dictionary<string, Download> mDownloads = new Dictionary<string, Download>();
		private List<Download> mWaitingDownloads = new List<Download>();
		private Dictionary<string, UnityEngine.Object> mLoadedAssets = new Dictionary<string, UnityEngine.Object>();
		private string mServerURL;
		private bool mSubscribed;

		public BundleManager()
		{
			maxParallelDownloads = 4;
		}

		/// <summary>
		/// How many downloads run at once; the rest wait in order.
		/// </summary>
		public int maxParallelDownloads { get; set; }

		public void Init(string serverURL, IDictionary<string, BundleMeta> bundles)
		{
			mServerURL = serverURL;
			foreach (KeyValuePair<string, BundleMeta> pair in bundles)
				mBundles[pair.Key] = pair.Value;
		}

		public IEnumerable<BundleMeta> allBundles { get { return mBundles.Values; } }

		/// <summary>
		/// Brings the bundle into the cache; onComplete gets false when the download failed.
		/// </summary>
		public void Fetch(string bundleName, Action<bool> onComplete)
		{
			BundleMeta meta;
			if (!mBundles.TryGetValue(bundleName, out meta) || string.IsNullOrEmpty(meta.url))
			{
				if (onComplete != null)
					onComplete(false);
				return;
			}

			if (File.Exists(GetCachePath(meta)))
			{
				if (onComplete != null)
					onComplete(true);
				return;
			}

			Download download;
			if (!mDownloads.TryGetValue(bundleName, out download))
			{
				download = new Download();
				download.meta = meta;
				mDownloads.Add(bundleName, download);
				mWaitingDownloads.Add(download);
			}
			if (onComplete != null)
				download.onComplete.Add(onComplete);

			StartWaitingDownloads();
		}

		/// <summary>
		/// Gives the bundle's asset of the given type to the client, at once when it is cached,
		/// else after the download.
		/// </summary>
		public void Load(string bundleName, Type type, ILoadingBundleClient client)
		{
			Request request = new Request();
			request.name = bundleName;
			request.type = type;
			request.client = client;

			UnityEngine.Object asset;
			if (mLoadedAssets.TryGetValue(bundleName, out asset) && asset != null)
			{
				Deliver(request, asset);
				return;
			}

			Fetch(bundleName, success => OnFetched(request, success));
		}

		private void OnFetched(Request request, bool success)
		{
			UnityEngine.Object asset = null;
			BundleMeta meta;
			if (success && mBundles.TryGetValue(request.name, out meta))
				asset = CreateAsset(request.name, request.type, File.ReadAllBytes(GetCachePath(meta)));
			if (asset == null)
			{
				Debug.LogWarning("[BundleManager] bundle " + request.name + " is not available, loaded as blank");
				asset = CreateAsset(request.name, request.type, null);
			}

			if (request.client != null && request.client.needAssetsFromBundle)
				mLoadedAssets[request.name] = asset;

			Deliver(request, asset);
		}

		private static void Deliver(Request request, UnityEngine.Object asset)
		{
			if (request.client == null)
				return;
			try
			{
				request.client.OnLoadingComplete(request.name, asset);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		private static UnityEngine.Object CreateAsset(string bundleName, Type type, byte[] bytes)
		{
			if (type == typeof(TextAsset))
				return new TextAsset(bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes));

			// A collection object without textures: sprites drawn with it show nothing.
			GameObject blank = new GameObject("_bundle_" + bundleName);
			blank.AddComponent<tk2dSpriteCollectionData>();
			blank.SetActive(false);
			UnityEngine.Object.DontDestroyOnLoad(blank);
			return blank;
		}

		private void StartWaitingDownloads()
		{
			int running = mDownloads.Count - mWaitingDownloads.Count;
			while (running < maxParallelDownloads && mWaitingDownloads.Count > 0)
			{
				Download download = mWaitingDownloads[0];
				mWaitingDownloads.RemoveAt(0);
				download.www = new WWW(GetURL(download.meta));
				running++;
			}

			if (running > 0 && !mSubscribed)
			{
				mSubscribed = true;
				SingletonBehaviour<EventDispatcher>.instance.OnUpdate += OnUpdate;
			}
		}

		private void OnUpdate()
		{
			List<Download> finished = null;
			foreach (Download download in mDownloads.Values)
			{
				if (download.www != null && download.www.isDone)
				{
					if (finished == null)
						finished = new List<Download>();
					finished.Add(download);
				}
			}

			if (finished != null)
			{
				foreach (Download download in finished)
					Finish(download);
			}

			StartWaitingDownloads();

			if (mDownloads.Count == 0 && mSubscribed)
			{
				mSubscribed = false;
				SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= OnUpdate;
			}
		}

		private void Finish(Download download)
		{
			mDownloads.Remove(download.meta.name);
			bool success = string.IsNullOrEmpty(download.www.error);
			if (success)
			{
				try
				{
					string path = GetCachePath(download.meta);
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, download.www.bytes);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					success = false;
				}
			}
			else
			{
				Debug.LogWarning("[BundleManager] download of " + download.meta.name + " failed: " + download.www.error);
			}
			download.www.Dispose();
			download.www = null;

			foreach (Action<bool> onComplete in download.onComplete)
			{
				try
				{
					onComplete(success);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		private string GetURL(BundleMeta meta)
		{
			if (meta.url.StartsWith("http://") || meta.url.StartsWith("https://") || string.IsNullOrEmpty(mServerURL))
				return meta.url;
			return mServerURL.TrimEnd('/') + "/" + meta.url.TrimStart('/');
		}

		private static string GetCachePath(BundleMeta meta)
		{
			return Path.Combine(Path.Combine(Application.persistentDataPath, CACHE_FOLDER), meta.name + "_" + meta.version);
		}

		public void Reset()
		{
			foreach (Download download in mDownloads.Values)
			{
				if (download.www != null)
					download.www.Dispose();
			}
			mDownloads.Clear();
			mWaitingDownloads.Clear();
			mBundles.Clear();
			foreach (UnityEngine.Object asset in mLoadedAssets.Values)
			{
				if (asset is GameObject)
					UnityEngine.Object.Destroy(asset);
			}
			mLoadedAssets.Clear();
			if (mSubscribed)
			{
				mSubscribed = false;
				SingletonBehaviour<EventDispatcher>.instance.OnUpdate -= OnUpdate;
			}
		}
	}
}
