using System;
using UnityEngine;
using Social.VkontakteNS;

namespace Social
{
	/// <summary>
	/// Holds the current social network: the real one (VK) for players who log in with it, or the
	/// anonymous one for hermits. InitNetwork switches between them and initialises the chosen one;
	/// WaitForInitComplete callbacks run once it is ready.
	/// </summary>
	public class SNManager : Singleton<SNManager>, IDataContainer
	{
		private ISocialNetwork mNetwork;
		private VKNetwork mRealNetwork;
		private SNAnonymNetwork mAnonymNetwork;
		private bool mNetworkInited;
		private Action mOnInitComplete;

		public ISocialNetwork network { get { return mNetwork; } }

		/// <summary>
		/// True while the player plays through the real social network.
		/// </summary>
		public bool socialNetworkMode { get { return mNetwork != null && mNetwork.isRealNetwork; } }

		/// <summary>
		/// The real network needs a connection.
		/// </summary>
		public bool canLoginToRealNetwork
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}

		public bool isNetworkInited { get { return mNetwork != null && mNetworkInited; } }

		public void InitSocialAssets()
		{
			Singleton<SNSettings>.instance.Init(VKNetworkName);
		}

		private const string VKNetworkName = "vk";

		public void InitNetwork(bool realNetwork)
		{
			ISocialNetwork newNetwork;
			if (realNetwork)
			{
				// One VK network for the whole run: each new one would add another SDK handler.
				if (mRealNetwork == null)
					mRealNetwork = new VKNetwork();
				newNetwork = mRealNetwork;
			}
			else
			{
				if (mAnonymNetwork == null)
					mAnonymNetwork = new SNAnonymNetwork();
				newNetwork = mAnonymNetwork;
			}

			if (newNetwork == mNetwork && mNetworkInited)
				return;

			if (mNetwork != null && mNetwork != newNetwork)
				mNetwork.Reset();

			mNetwork = newNetwork;
			mNetworkInited = false;
			ISocialNetwork initing = mNetwork;
			mNetwork.Init(success => OnNetworkInitComplete(initing, success));
		}

		private void OnNetworkInitComplete(ISocialNetwork initedNetwork, bool success)
		{
			// An answer for a network that was switched away meanwhile is ignored.
			if (initedNetwork != mNetwork)
				return;

			if (!success)
				Debug.LogWarning("[SNManager] network init failed: " + initedNetwork.name);

			mNetworkInited = true;
			Action callbacks = mOnInitComplete;
			mOnInitComplete = null;
			SaveCalls.Call(callbacks);
		}

		public void WaitForInitComplete(Action onInitComplete)
		{
			if (onInitComplete == null)
				return;

			if (isNetworkInited)
			{
				onInitComplete();
				return;
			}
			mOnInitComplete += onInitComplete;
		}

		public void RemoveWaitForInitObject(Action onInitComplete)
		{
			mOnInitComplete -= onInitComplete;
		}

		public void Reset()
		{
			mOnInitComplete = null;
			if (mNetwork != null)
				mNetwork.Reset();
			mNetwork = null;
			mNetworkInited = false;
		}
	}
}
