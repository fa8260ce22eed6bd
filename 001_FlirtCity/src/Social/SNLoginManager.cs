using System;

namespace Social
{
	/// <summary>
	/// Logs a player into the real social network: switches SNManager to it, waits for its init and
	/// logs in. A failed login (no token) switches back to the anonymous network. Dispose drops a
	/// pending callback.
	/// </summary>
	public class SNLoginManager : IDisposable
	{
		private Action<string> mOnComplete;
		private bool mDisposed;

		public void LoginToRealNetwork(Action<string> onComplete)
		{
			mOnComplete = onComplete;
			SNManager manager = Singleton<SNManager>.instance;
			manager.InitNetwork(true);
			manager.WaitForInitComplete(OnNetworkInited);
		}

		private void OnNetworkInited()
		{
			if (mDisposed)
				return;
			Singleton<SNManager>.instance.network.Login(OnLoginComplete);
		}

		private void OnLoginComplete(string token)
		{
			if (mDisposed)
				return;

			if (string.IsNullOrEmpty(token))
				Singleton<SNManager>.instance.InitNetwork(false);

			Action<string> onComplete = mOnComplete;
			mOnComplete = null;
			if (onComplete != null)
				onComplete(token);
		}

		public void Dispose()
		{
			mDisposed = true;
			mOnComplete = null;
			Singleton<SNManager>.instance.RemoveWaitForInitObject(OnNetworkInited);
		}
	}
}
