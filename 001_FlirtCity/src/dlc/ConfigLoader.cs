using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace dlc
{
	/// <summary>
	/// Loads the bundle config from one source (the game server or a local file). Each entry of the
	/// answer is a bundle name with its meta; Run reports success once they are all read into
	/// bundles.
	/// </summary>
	public abstract class ConfigLoader
	{
		private Action<bool> mOnComplete;
		private Dictionary<string, BundleMeta> mBundles = new Dictionary<string, BundleMeta>();

		public bool isLoaded { get; private set; }
		public bool inProgress { get; private set; }
		public string errorMessage { get; private set; }

		public IDictionary<string, BundleMeta> bundles { get { return mBundles; } }

		protected abstract void Load();
		protected abstract bool IsLocal();

		public void Run(Action<bool> onComplete)
		{
			mOnComplete = onComplete;
			mBundles.Clear();
			isLoaded = false;
			errorMessage = null;
			inProgress = true;
			Load();
		}

		/// <summary>
		/// answer is what the source gave: a JSON node, or strings each holding one JSON object. On
		/// error, answer may hold messages.
		/// </summary>
		protected void LoadingComplete(bool error, object answer = null)
		{
			inProgress = false;
			if (error)
			{
				errorMessage = DescribeError(answer);
				Debug.LogWarning("[ConfigLoader] " + GetType().Name + " failed: " + errorMessage);
			}
			else if (answer != null)
			{
				try
				{
					foreach (KeyValuePair<string, JSONNode> pair in IterateAllData(answer))
					{
						BundleMeta meta = BundleMeta.Parse(pair.Key, pair.Value);
						if (meta != null)
							mBundles[pair.Key] = meta;
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					error = true;
					errorMessage = e.Message;
				}
			}

			isLoaded = !error;
			Action<bool> onComplete = mOnComplete;
			mOnComplete = null;
			if (onComplete != null)
				onComplete(!error);
		}

		/// <summary>
		/// By default the answer is a list of strings, each a JSON object of bundle name to meta.
		/// </summary>
		protected virtual IEnumerable<KeyValuePair<string, JSONNode>> IterateAllData(object a_answer)
		{
			IEnumerable<string> parts = a_answer as IEnumerable<string>;
			if (parts == null)
				yield break;

			foreach (string part in parts)
			{
				if (string.IsNullOrEmpty(part))
					continue;
				JSONClass obj = JSON.Parse(part).AsObject;
				if (obj == null)
					continue;
				foreach (KeyValuePair<string, JSONNode> pair in obj)
					yield return pair;
			}
		}

		private static string DescribeError(object answer)
		{
			object[] messages = answer as object[];
			if (messages != null)
				return string.Join("; ", Array.ConvertAll(messages, m => m == null ? "null" : m.ToString()));
			return answer == null ? "unknown error" : answer.ToString();
		}
	}
}
