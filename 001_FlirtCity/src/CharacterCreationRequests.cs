/*
 * Chains the steps that take a player from first launch into character creation and on to the end
 * of that stage. Run either registers a new user's social data or goes straight to loading bundles
 * for the player's sex, then moves to the CharacterCreation scene. Once that scene loads, a
 * MultipleLock is keyed by the full first-session bundle load and, for new users, also by the
 * createUser answer. The appearance chosen in the scene is sent to the server, and its answer
 * starts the bundle wait. The finish callback runs when the lock raises OnUnlocked, and Dispose
 * detaches every handler the steps may have left.
 */
using System;
using SimpleJSON;
using Statistics;

public class CharacterCreationRequests: IDisposable, IGetRequestAnswer {
    private const string LOCK_USER_CREATED = "user_created";
    private const string LOCK_ALL_FS_BUNDLES_LOADED = "all_bundles_loaded";

    /// <summary>
    /// userAlreadyCreated decides whether registration and the createUser request are skipped.
    /// </summary>
    public CharacterCreationRequests(Action onFinish, DataManager dataManager, bool userAlreadyCreated) {
        mOnFinish = onFinish;
        mDataManager = dataManager;
        mUserAlreadyCreated = userAlreadyCreated;
    }

    public void Run() {
        if(mUserAlreadyCreated) {
            LoadUserSexFirstSessionBundles();
        } else {
            mUserToRegister = new UserToRegister();
            mUserToRegister.FillUserData(OnUserInfoGet);
        }
    }

    /// <summary>
    /// Removing a handler that was never added is a no-op for C# events, so this can run at any
    /// step. mFinishAllLock is only set after the CharacterCreation scene loads, which is why it is
    /// checked for null.
    /// </summary>
    public void Dispose() {
        if(mUserToRegister != null) {
            mUserToRegister.Dispose();
            mUserToRegister = null;
        }
        mOnFinish = null;
        Singleton<SceneTeleporter>.instance.OnSceneLoaded -= OnSceneLoaded;
        if(mFinishAllLock != null) {
            mFinishAllLock.OnUnlocked -= OnFinish;
            mFinishAllLock = null;
        }
        GameEventsDispatcher.OnAppearanceChosen -= OnAppearanceChosen;
        LoadBundlesScene.OnLoadingComplete -= OnUserSexBundlesLoadingComplete;
        LoadBundlesScene.OnLoadingComplete -= OnAllFirstSessionBundlesLoaded;
    }

    #region IGetRequestAnswer implementation

    public void HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode) {
        // Only the first request of an answered batch is inspected, so the createUser batch is
        // recognized by its leading entry.
        switch(requests[0]) {
            case RequestBehaviour.Requests.createUser: {
                    mFinishAllLock.Unlock(LOCK_USER_CREATED, true);
                break;
            }
            case RequestBehaviour.Requests.setStartUserAppearance: {
                LoadFirstSessionAllBundles();
                break;
            }
        }
    }

    public bool isDestroyable {
        get {
            return true;
        }
    }

    #endregion

    private void OnUserInfoGet() {
        mUserToRegister.CopySocialDataToUser(forced: true);
        LoadUserSexFirstSessionBundles();
    }

    private void LoadUserSexFirstSessionBundles() {
        mDataManager.LoadServerBundles(isFirstSession: false, isUpdate: true, isMale: Singleton<User>.instance.playerData.sex);
        // If bundles for this sex are already loaded, the LoadBundles scene is skipped and the
        // flow goes straight to character creation.
        if(mDataManager.bundlesLoadedState == DataManager.EBundleLoadFilter.FirstSessionUserSex) {
            GoToCharacterCreationScene();
        } else {
            LoadBundlesScene.OnLoadingComplete += OnUserSexBundlesLoadingComplete;
            Singleton<SceneTeleporter>.instance.GoByShortcut("LoadBundles");
            StatisticsEvent.OnFirstSessionStartLoadBundles();
        }
    }

    private void OnUserSexBundlesLoadingComplete() {
        LoadBundlesScene.OnLoadingComplete -= OnUserSexBundlesLoadingComplete;
        StatisticsEvent.OnFirstSessionFinishLoadBundles();
        GoToCharacterCreationScene();
    }

    private void GoToCharacterCreationScene() {
        // Subscribed before the scene switch so that the load event is caught.
        Singleton<SceneTeleporter>.instance.OnSceneLoaded += OnSceneLoaded;
        Singleton<SceneTeleporter>.instance.GoByShortcut("CharacterCreation");
    }

    private void OnSceneLoaded() {
        // Unsubscribed first so that a later scene load does not run this setup again.
        Singleton<SceneTeleporter>.instance.OnSceneLoaded -= OnSceneLoaded;
        GameEventsDispatcher.OnAppearanceChosen += OnAppearanceChosen;
        mDataManager.LoadServerBundles(isFirstSession: true, isUpdate: true);
        // A fresh lock is made on each scene load. The bundles key is always held, and the user
        // key only for new users.
        mFinishAllLock = new MultipleLock();
        mFinishAllLock.Lock(LOCK_ALL_FS_BUNDLES_LOADED, true);
        mFinishAllLock.OnUnlocked += OnFinish;
        // An existing user has no UserToRegister and needs no createUser call, so the lock waits
        // on bundles alone.
        if(mUserAlreadyCreated) {
            return;
        }
        mFinishAllLock.Lock(LOCK_USER_CREATED, true);
        JSONClass registerData = mUserToRegister.GetRegisterData();
        // createUser is sent first so that HandleAnswer sees it as requests[0]. The other requests
        // follow in the same batch.
        SingletonBehaviour<RequestBehaviour>.instance.SendSeveral(this,
            new RequestFormat(RequestBehaviour.Requests.createUser, registerData.ToString()),
            new RequestFormat(RequestBehaviour.Requests.getCurrentUser, null, false),
            new RequestFormat(RequestBehaviour.Requests.getBots, null, false),
            new RequestFormat(RequestBehaviour.Requests.getSkillImprovements, null, false),
            new RequestFormat(RequestBehaviour.Requests.clearTriedItems, null, false),
            new RequestFormat(RequestBehaviour.Requests.getABTests, null, false)
        );
    }

    private void OnAppearanceChosen() {
        GameEventsDispatcher.OnAppearanceChosen -= OnAppearanceChosen;
        JSONClass itemsData = new JSONClass();
        // The equipped item ids go under items, as produced by JsonUtils.ToJson. The server's
        // answer comes back through HandleAnswer and starts the bundle wait.
        itemsData["items"] = JsonUtils.ToJson(Singleton<User>.instance.playerData.equipedItemsIds);

        SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.setStartUserAppearance, itemsData.ToString(), this);
    }

    private void LoadFirstSessionAllBundles() {
        // While the DataManager is still loading, the LoadBundles scene is shown and the key is
        // released when loading completes. Otherwise the key is released at once.
        if(mDataManager.isBundlesLoading) {
            LoadBundlesScene.OnLoadingComplete += OnAllFirstSessionBundlesLoaded;
            Singleton<SceneTeleporter>.instance.GoByShortcut("LoadBundles");
            StatisticsEvent.OnFirstSessionStartLoadTutorBundles();
        } else {
            mFinishAllLock.Unlock(LOCK_ALL_FS_BUNDLES_LOADED, true);
        }
    }

    private void OnAllFirstSessionBundlesLoaded() {
        LoadBundlesScene.OnLoadingComplete -= OnAllFirstSessionBundlesLoaded;
        StatisticsEvent.OnFirstSessionFinishLoadTutorBundles();
        mFinishAllLock.Unlock(LOCK_ALL_FS_BUNDLES_LOADED, true);
    }

    private void OnFinish() {
        // Detaches before calling out so that this lock cannot run the callback a second time.
        mFinishAllLock.OnUnlocked -= OnFinish;
        mOnFinish();
    }

    private System.Action mOnFinish;
    private MultipleLock mFinishAllLock;
    private UserToRegister mUserToRegister;
	private DataManager mDataManager;
    private readonly bool mUserAlreadyCreated;
}
