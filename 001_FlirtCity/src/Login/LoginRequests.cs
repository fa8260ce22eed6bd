/*
 * Runs client login: it waits for the server URL, logs into the social network, then runs two
 * loads side by side, the friends list and the server login request, and raises OnLoginComplete
 * from the lock's unlock event once both have released their keys. OnLoginFailed is raised when no
 * token comes back. Subclasses send the login request once the device ID is ready and may hold the
 * step after loading in RunPostLoading. If the server reports another language, login stops and
 * the game restarts after the locale loads.
 */
using System;
using Core;
using SimpleJSON;
using Social;
using UnityEngine;
using winSystem;

namespace Login
{
    public abstract class LoginRequests : IDisposable
    {
        /// <summary>
        /// Lock keys: one for the friends load, one for the login response.
        /// </summary>
        private const string LOCK_LOAD_FRIENDS = "load_friends";
        private const string LOCK_LOGIN_REQUEST = "login_request";

        public event Action OnLoginFailed;
        public event Action OnLoginComplete;

        private DeviceID mDeviceID;
        private MultipleLock mLoadingLock;

        /// <summary>
        /// Called once the device ID is loaded; implementations call SendLoginRequest.
        /// </summary>
        protected abstract void OnReadyToSendLoginRequest();

        public LoginRequests()
        {
            mLoadingLock = new MultipleLock();
            mDeviceID = new DeviceID();
        }

        public static LoginRequests Create()
        {
            // A first session past the tutorial gets the hermit flow; any other state gets the
            // plain one.
            if (FirstSessionData.GetCurrentState() == FirstSessionData.EState.VirginTutorialCompleted)
                return new HermitLoginRequests();
            return new SimpleLoginRequests();
        }

        public virtual void Run()
        {
            if (Communication.RequestURL.serverURLInitialized)
            {
                OnServerURLReadyForStartLoading();
            }
            else
            {
                Communication.RequestURL.OnInitComplete += OnServerURLReadyForStartLoading;
            }
        }

        public virtual void RunPostLoading(Action onComplete)
        {
            // The default step after loading finishes at once; a null onComplete throws here.
            onComplete.Invoke();
        }

        private void OnServerURLReadyForStartLoading()
        {
            // Removing the handler first keeps a later init event from starting login a second
            // time; the removal does nothing when Run called this directly.
            Communication.RequestURL.OnInitComplete -= OnServerURLReadyForStartLoading;
            Singleton<SNManager>.instance.network.Login(LoggedToSocialNetwork);
        }

        public virtual void Dispose()
        {
            Singleton<FCLocalization>.instance.OnLocaleChanged -= OnLocaleLoaded;
            Communication.RequestURL.OnInitComplete -= OnServerURLReadyForStartLoading;
            SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.login, null);
            mLoadingLock.OnUnlocked -= OnLoginRequestsAndFriendsComplete;
            mLoadingLock.Reset();
            mDeviceID.onLoadComplete -= OnReadyToSendLoginRequest;
        }

        private void LoggedToSocialNetwork(string accessToken)
        {
            // A null or empty token means the social network could not be reached; no lock is
            // taken and only the failure event is raised.
            if (string.IsNullOrEmpty(accessToken))
            {
                WinHelper.ShowInfoMessage("ET_SOCIAL_NETWORK_ERROR_NOT_REACHABLE");
                SaveCalls.Call(OnLoginFailed);
                return;
            }
            GameEventsDispatcher.DispatchUserLoginInEvent(Singleton<SNManager>.instance.network.isRealNetwork);
            OnGetToken();
        }

        private void OnGetToken()
        {
            // Both keys are locked before either load starts; OnFriendsLoaded releases one and
            // HandleLogin the other.
            mLoadingLock.Lock(LOCK_LOAD_FRIENDS, true);
            mLoadingLock.Lock(LOCK_LOGIN_REQUEST, true);
            mLoadingLock.OnUnlocked += OnLoginRequestsAndFriendsComplete;
            Singleton<SNManager>.instance.network.LoadAllFriends(OnFriendsLoaded);
            if (mDeviceID.loaded)
            {
                OnReadyToSendLoginRequest();
            }
            else
            {
                mDeviceID.onLoadComplete += OnReadyToSendLoginRequest;
            }
        }

        private void OnFriendsLoaded()
        {
            mLoadingLock.Unlock(LOCK_LOAD_FRIENDS, true);
        }

        protected void SendLoginRequest(string token, string socialNetwork)
        {
            // Detached here so a device ID load event after sending cannot send the request again.
            mDeviceID.onLoadComplete -= OnReadyToSendLoginRequest;
            JSONClass request = new JSONClass();
            request["token"] = token;
            request["social_network"] = socialNetwork;
            request["push_id"] = mDeviceID.id;
            request["device_lang"] = Singleton<LocalizationManager>.instance.currentLocaleObject.id;
            DeviceSessionID.AddToJSON(request);
            SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.login, HandleLogin);
            SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.login, request.ToString(), null);
        }

        private void HandleLogin(JSONNode userData)
        {
            if (Singleton<SNManager>.instance.network.isRealNetwork)
            {
                FirstSessionData.Init();
                GameEventsDispatcher.DispatchJoinedToSocialNetwork();
                FirstSessionData.Clear();
            }
            JSONNode body = userData["body"];
            // Subscribed before the check so a locale change it starts is heard. With no switch
            // the handler is removed and login goes on; with a switch the login key stays locked
            // and OnLocaleLoaded restarts the game instead.
            Singleton<FCLocalization>.instance.OnLocaleChanged += OnLocaleLoaded;
            if (Singleton<FCLocalization>.instance.CheckLocaleSwitching(body["language"]))
            {
                return;
            }
            Singleton<FCLocalization>.instance.OnLocaleChanged -= OnLocaleLoaded;
            Singleton<global::User>.instance.playerData.SetID(body["user_id"]);
            Singleton<global::User>.instance.isTester = body["is_tester"].AsInt == 1;
            // Statistics tracking is stopped for testers when the statistics manager exists.
            if (Singleton<global::User>.instance.isTester && ResourceSingletonBehaviour<StatisticsManager>.instance != null)
            {
                ResourceSingletonBehaviour<StatisticsManager>.instance.StopTracking();
            }
            mLoadingLock.Unlock(LOCK_LOGIN_REQUEST, true);
        }

        private void OnLocaleLoaded()
        {
            Singleton<FCLocalization>.instance.OnLocaleChanged -= OnLocaleLoaded;
            GameModel.RestartGame();
        }

        private void OnLoginRequestsAndFriendsComplete()
        {
            mLoadingLock.OnUnlocked -= OnLoginRequestsAndFriendsComplete;
            SaveCalls.Call(OnLoginComplete);
        }
    }
}
