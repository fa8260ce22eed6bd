/*
 * Maps each sprite name to the name of the sprite collection that holds it, filled from a JSON
 * text asset requested through the bundle manager. LoadFromServer keeps the callback and asks for
 * the bundle; OnLoadingComplete parses the text, sets isLoaded and then calls the callback, even
 * when the text is missing or parsing throws.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace dlc
{
	/// <summary>
	/// Which sprite collection holds each sprite. Read from the text bundle COLLECTIONS_INFO_BUNDLE:
	/// a JSON object of collection name to the array of its sprite names.
	/// </summary>
	public class TK2DCollectionInfoConfig : ILoadingBundleClient
	{
		public const string COLLECTIONS_INFO_BUNDLE = "tk2d_collections_info";

		/// <summary>
		/// A sprite listed under two collections keeps the one enumerated last:
		/// {"a":["x"],"b":["x"]} maps "x" to "b".
		/// </summary>
		private Dictionary<string, string> mCollectionBySprite = new Dictionary<string, string>();
		private Action mOnComplete;

		public bool isLoaded { get; private set; }

		public void LoadFromServer(Action onComplete)
		{
			mOnComplete = onComplete;
			Singleton<BundleManager>.instance.Load(COLLECTIONS_INFO_BUNDLE, typeof(TextAsset), this);
		}

		public string GetCollectionName(string spriteName)
		{
			string collName;
			// The null check is needed because Dictionary.TryGetValue throws on a null key.
			if (spriteName != null && mCollectionBySprite.TryGetValue(spriteName, out collName))
				return collName;
			return null;
		}

		public bool SpriteExist(string spriteName)
		{
			return spriteName != null && mCollectionBySprite.ContainsKey(spriteName);
		}

		bool ILoadingBundleClient.needAssetsFromBundle { get { return false; } }

		void ILoadingBundleClient.OnLoadingComplete(string bundleName, UnityEngine.Object assetObj)
		{
			TextAsset textAsset = assetObj as TextAsset;
			try
			{
				if (textAsset != null && !string.IsNullOrEmpty(textAsset.text))
					Parse(JSON.Parse(textAsset.text));
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			// Set whether or not parsing succeeded; it marks the load as finished, not the map as
			// filled.
			isLoaded = true;
			// Cleared before the call, so a LoadFromServer made inside the callback keeps its new
			// callback.
			Action onComplete = mOnComplete;
			mOnComplete = null;
			SaveCalls.Call(onComplete);
		}

		private void Parse(JSONNode json)
		{
			// Cleared first so a reload replaces earlier entries instead of merging with them.
			mCollectionBySprite.Clear();
			JSONClass collections = json.AsObject;
			if (collections == null)
				return;
			foreach (KeyValuePair<string, JSONNode> pair in collections)
			{
				JSONArray sprites = pair.Value.AsArray;
				if (sprites == null)
					continue;
				for (int i = 0; i < sprites.Count; i++)
					mCollectionBySprite[sprites[i].Value] = pair.Key;
			}
		}
	}
}
