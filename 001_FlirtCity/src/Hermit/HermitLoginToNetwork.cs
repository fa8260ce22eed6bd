/*
 * A static flow that lets a player without a social account log in to a real network. Run checks
 * that a real login is possible and the player is not already a social user, prepares
 * first-session data, locks clicks and starts the login. A non-empty token starts the post-login
 * step, which unlocks clicks once account info arrives. An empty token, login, discard, error and
 * game restart all end in Dispose, which unlocks clicks, unsubscribes and releases both helpers.
 */
using UnityEngine;

namespace Hermit
{
	/// <summary>
	/// Case for user without social network account.
	/// </summary>
	public static class HermitLoginToNetwork
	{
		private static FirstSessionBasePostLogin 	sPostLogin 	= null;
		private static Social.SNLoginManager		sLoginManager = null;

		public static void Run()
		{
			if (!Singleton<Social.SNManager>.instance.canLoginToRealNetwork)
			{
				Debug.LogWarning("[HermitLoginToNetwork] can't connect to the real network");
				
				return;
			}

			if (Singleton<Social.SNManager>.instance.socialNetworkMode)
			{
				Debug.LogWarning("[HermitLoginToNetwork] already social user");

				return;
			}
			
			FirstSessionData.Init();

			Singleton<GameModel>.instance.OnGameRestart += OnGameRestart;
			
			sLoginManager = new Social.SNLoginManager();
			
			winSystem.PermanentWindows.instance.LockClicksUntilSceneUnloading();
			
			sLoginManager.LoginToRealNetwork(OnLoginComplete);
		}
		
		static void OnLoginComplete(string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				Dispose();
			}
			else
			{
				sPostLogin = new FirstSessionBasePostLogin(OnLogin, OnDiscard, OnError, OnAccountInfoReceived);
				
				sPostLogin.Run();
			}			
		}
		
		static void OnGameRestart()
		{
			Dispose();
		}

		static void OnAccountInfoReceived()
		{
			winSystem.PermanentWindows.instance.UnlockClicks();
		}

		static void OnLogin()
		{
			Dispose();
		}
		
		static void OnDiscard()
		{
			Dispose();
		}
		
		static void OnError()
		{
			Dispose();
		}
		
		/// <summary>
		/// The null checks let Dispose run before the post-login object exists, as happens with an
		/// empty token.
		/// </summary>
		static void Dispose()
		{
			winSystem.PermanentWindows.instance.UnlockClicks();
			Singleton<GameModel>.instance.OnGameRestart -= OnGameRestart;

			FirstSessionData.Clear();

			if (sPostLogin != null)
			{
				sPostLogin.Dispose();
				sPostLogin = null;
			}
			
			if (sLoginManager != null)
			{
				sLoginManager.Dispose();
				sLoginManager = null;
			}
		}
	}
}
