/*
 * Singleton presenter for the first-session login dialog. TryToInit replaces any previous instance
 * and keeps the new one only when the stored stage is TotalVirgin; otherwise it disposes it at
 * once. In a first session the state moves from asking to login, to choosing a sex or an anonymous
 * session. After the first tutorial it asks a last time, and a real login hands over to
 * FirstSessionBasePostLogin. StateUpdated turns states into network setup and OnStartLoad. Dispose
 * ends every path.
 */
using System;
using Social;
using winSystem;

public class FirstSessionPresenter : FirstSessionBasePresenter, IDisposable
{
    private static FirstSessionPresenter sInstance;
    private FirstSessionBasePostLogin mPostLogin;
    private SNLoginManager mLoginManager;

    /// <summary>
    /// Registers itself as sInstance, which TryToInit reads right after construction. The
    /// FirstSessionData.Init here is balanced by Clear in Dispose.
    /// </summary>
    private FirstSessionPresenter()
    {
        sInstance = this;
        GameModel.instance.OnGameRestart += OnGameRestart;
        FirstSessionData.Init();
    }

    public static bool TryToInit()
    {
        if (sInstance != null)
        {
            sInstance.Dispose();
            sInstance = null;
        }

        new FirstSessionPresenter();
        // When this returns false, ResetToInitState has already disposed the instance and cleared
        // sInstance.
        return sInstance.ResetToInitState();
    }

    public static FirstSessionPresenter instance { get { return sInstance; } }

    public event System.Action OnStartLoad;

    private bool ResetToInitState()
    {
        FirstSessionData.EState curState = FirstSessionData.GetCurrentState();
        bool internetNetworkLogined = curState == FirstSessionData.EState.JoinedToSocialNetwork;
        // The network starts in real mode only if the player has already joined a social network.
        SNManager.instance.InitNetwork(internetNetworkLogined);

        bool isFirstSession = curState == FirstSessionData.EState.TotalVirgin;
        if (isFirstSession == false)
        {
            Dispose();
        }
        else
        {
            // WaitingForInit is the first enum member and so the default, so this raises nothing.
            // StateUpdated is hooked only afterwards.
            SetState(EState.WaitingForInit);
            OnStateUpdated += StateUpdated;
            GameEventsDispatcher.OnUserLoginIn += OnUserLoginIn;
            GameEventsDispatcher.OnFirstTutorialComplete += OnFirstTutorialComplete;
            ShowDialog();
        }

        return isFirstSession;
    }

    /// <summary>
    /// A real-network login from elsewhere ends the first-session flow.
    /// </summary>
    private void OnUserLoginIn(bool realNetwork)
    {
        if (realNetwork)
            Dispose();
    }

    /// <summary>
    /// LevelUp windows stay blocked until Dispose. The dialog appears now if City is loaded and no
    /// load is running; otherwise it waits for the next scene load.
    /// </summary>
    private void OnFirstTutorialComplete()
    {
        SetState(EState.AskForLoginLastTime);
        WinManager.instance.BlockWindowShowing(BaseWindow.EType.LevelUp);

        Statistics.StatisticsEvent.OnFirstSessionAskToLoginLastTime();

        if (SceneTeleporter.instance.IsCurrentScene(SceneData.E_Name.City)
            && !SceneTeleporter.instance.loadingInProgress)
        {
            ShowDialog();
        }
        else
        {
            SceneTeleporter.instance.OnSceneLoaded += OnSceneLoaded;
        }
    }

    /// <summary>
    /// One-shot handler: if the newly loaded scene is not City, the dialog is not shown.
    /// </summary>
    private void OnSceneLoaded()
    {
        SceneTeleporter.instance.OnSceneLoaded -= OnSceneLoaded;

        if (SceneTeleporter.instance.IsCurrentScene(SceneData.E_Name.City))
        {
            ShowDialog();
        }
    }

    public void ShowDialogInAskState()
    {
        SetState(FirstSessionPresenter.EState.AskForLogin);
        ShowDialog();
    }

    private void ShowDialog()
    {
        FirstSessionInfo info = new FirstSessionInfo(this);
        WinManager.instance.ShowWindow(info);
    }

    /// <summary>
    /// Hooked only after the player refuses the last login offer.
    /// </summary>
    private void OnHermitWayChosen()
    {
        CloseWindow();
    }

    private void OnGameRestart()
    {
        Dispose();
    }

    /// <summary>
    /// Can run more than once. The instance check and removal of absent handlers have no effect the
    /// second time. It also unblocks LevelUp windows and disposes any running post-login.
    /// </summary>
    public void Dispose()
    {
        if (sInstance == this)
            sInstance = null;

        GameModel.instance.OnGameRestart -= OnGameRestart;
        GetLoginManager().Dispose();

        OnStartLoad = null;
        OnStateUpdated -= StateUpdated;
        GameEventsDispatcher.OnUserLoginIn -= OnUserLoginIn;
        GameEventsDispatcher.OnFirstTutorialComplete -= OnFirstTutorialComplete;
        FirstSessionData.Clear();

        if (mPostLogin != null)
        {
            mPostLogin.Dispose();
            mPostLogin = null;
        }

        WinManager.instance.UnblockWindowShowing(BaseWindow.EType.LevelUp);
        SceneTeleporter.instance.OnSceneLoaded -= OnSceneLoaded;

        GameEventsDispatcher.OnHermitWayChosen -= OnHermitWayChosen;
    }

    /// <summary>
    /// On the first ask, an existing anonymous token skips the sex choice and goes straight to the
    /// anonymous session. On the last ask, a refusal finishes the dialog and opens hermit creation,
    /// whose completion closes this presenter.
    /// </summary>
    public override void OnClickNotNow()
    {
        if (state == EState.AskForLogin)
        {
            if (FirstSessionData.HasAnonymToken())
            {
                SetState(EState.AnonymSession);
            }
            else
            {
                SetState(EState.ChoosingSex);
            }
        }
        else if (state == EState.AskForLoginLastTime)
        {
            Statistics.StatisticsEvent.OnFirstSessionRefusedToLogin();
            SetState(EState.FinishLoginFromGame);

            GameEventsDispatcher.OnHermitWayChosen += OnHermitWayChosen;
            Hermit.RealHermitCreationPresenter.ShowWindow();
        }
    }

    /// <summary>
    /// States without a key, for example AnonymSession, return an empty string instead of a
    /// localised text.
    /// </summary>
    public override string message
    {
        get
        {
            string stateMessage = null;
            switch (state)
            {
                case EState.AskForLogin:
                    stateMessage = "ET_SOCIAL_FS_ASK_FOR_LOGIN";
                    break;
                case EState.ChoosingSex:
                    stateMessage = "ET_FS_CHOOSING_SEX";
                    break;
                case EState.AskForLoginLastTime:
                    stateMessage = "ET_SOCIAL_FS_ASK_FOR_LOGIN_LAST_TIME";
                    break;
                default:
                    break;
            }

            if (string.IsNullOrEmpty(stateMessage))
                return string.Empty;

            return FCLocalization.instance.GetStr(stateMessage);
        }
    }

    /// <summary>
    /// Acts only while choosing a sex. AnonymSession then makes StateUpdated start the anonymous
    /// network and the load.
    /// </summary>
    public override void ChooseAvatarOnChooseSex(bool isMale)
    {
        if (state == EState.ChoosingSex)
        {
            FirstSessionData.SetSex(isMale);
            SetState(EState.AnonymSession);

            Statistics.StatisticsEvent.OnFirstSessionChooseSex(isMale);
        }
    }

    /// <summary>
    /// If real login is unavailable, a coming-soon window appears and the state stays. On the first
    /// ask, agreeing leads StateUpdated to start the real network. On the last ask, the social
    /// login starts and the dialog enters its loading state.
    /// </summary>
    public override void OnClickLogin()
    {
        if (SNManager.instance.canLoginToRealNetwork == false)
        {
            WinHelper.ShowComingSoonWindow();
            return;
        }

        if (state == EState.AskForLogin)
        {
            SetState(EState.UserAgreedToLogin);
        }
        else if (state == EState.AskForLoginLastTime)
        {
            GetLoginManager().LoginToRealNetwork((string token) => OnLoginComplete(token));
            SetState(EState.WaitingForLoginFromGame);
        }
    }

    /// <summary>
    /// Hooked only for first sessions. Two states start loading, with the network in anonymous or
    /// real mode.
    /// </summary>
    private void StateUpdated()
    {
        switch (state)
        {
            case EState.AskForLogin:
                Statistics.StatisticsEvent.OnFirstSessionFirstWindowShowed();
                break;
            case EState.ChoosingSex:
                Statistics.StatisticsEvent.OnFirstSessionChoosingSexWindowShowed();
                break;
            case EState.AnonymSession:
                {
                    SNManager.instance.InitNetwork(false);
                    SaveCalls.Call(OnStartLoad);
                }
                break;
            case EState.UserAgreedToLogin:
                {
                    SNManager.instance.InitNetwork(true);
                    SaveCalls.Call(OnStartLoad);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// An empty or null token means no login, so the dialog asks again. On success, OnUserLoginIn
    /// is unhooked so the real-login event cannot dispose this presenter while post-login runs.
    /// </summary>
    private void OnLoginComplete(string token)
    {
        if (string.IsNullOrEmpty(token))
        {
            SetState(EState.AskForLoginLastTime);
            return;
        }

        GameEventsDispatcher.OnUserLoginIn -= OnUserLoginIn;

        Statistics.StatisticsEvent.OnFirstSessionLoggedAfterTutorial();

        mPostLogin = new FirstSessionBasePostLogin(OnPostLoginComplete, OnPostLoginDenied, OnError);
        mPostLogin.Run();
    }

    /// <summary>
    /// Outside City, the server-request wait is set before travelling to City. The window then
    /// closes either way.
    /// </summary>
    private void OnPostLoginComplete()
    {
        if (SceneTeleporter.instance.IsCurrentScene(SceneData.E_Name.City) == false)
        {
            ObjectsLoadingManager.WaitForServerRequest();
            SceneTeleporter.instance.GoByShortcut("City");
        }
        CloseWindow();
    }

    /// <summary>
    /// A denied merge returns to anonymous mode and the last-time ask, and discards the post-login.
    /// </summary>
    private void OnPostLoginDenied()
    {
        SNManager.instance.InitNetwork(false);
        SetState(EState.AskForLoginLastTime);
        mPostLogin.Dispose();
        mPostLogin = null;
    }

    /// <summary>
    /// Any post-login error tears down the whole presenter, including the post-login.
    /// </summary>
    private void OnError()
    {
        Dispose();
    }

    /// <summary>
    /// FinishLoginFromGame sets closeWindow and notifies listeners before Dispose unhooks them.
    /// </summary>
    private void CloseWindow()
    {
        SetState(EState.FinishLoginFromGame);
        Dispose();
    }

    /// <summary>
    /// Created on first use; Dispose calls this too, so it may create a manager just to dispose it.
    /// </summary>
    private SNLoginManager GetLoginManager()
    {
        if (mLoginManager == null)
        {
            mLoginManager = new SNLoginManager();
        }

        return mLoginManager;
    }
}
