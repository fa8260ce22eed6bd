using System;
using System.Collections.Generic;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The "loading" sign over the screen: shown while any key holds it. Each key is held once,
	/// whatever the number of Lock calls. A key locked with lockClicks also keeps clicks blocked.
	/// </summary>
	public class LoadingIcon : MonoBehaviour
	{
		public GameObject icon;

		private readonly Dictionary<string, bool> mKeys = new Dictionary<string, bool>();

		public event Action OnStateChanged;

		public bool isLocked { get { return mKeys.Count > 0; } }

		public bool blocksClicks { get { return mKeys.ContainsValue(true); } }

		public void Lock(string key, bool lockClicks = true)
		{
			bool held;
			if (mKeys.TryGetValue(key, out held) && held == lockClicks) return;
			mKeys[key] = lockClicks;
			UpdateView();
		}

		public void Unlock(string key, bool lockClicks = true)
		{
			if (!mKeys.Remove(key)) return;
			UpdateView();
		}

		public void Reset()
		{
			mKeys.Clear();
			UpdateView();
		}

		private void UpdateView()
		{
			if (icon != null) icon.SetActive(isLocked);
			SaveCalls.Call(OnStateChanged);
		}
	}
}
