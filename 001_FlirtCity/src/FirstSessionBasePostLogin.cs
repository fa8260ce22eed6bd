/*
 * Runs the steps that follow a successful social login in the first session, ending in one of
 * three callbacks: complete, denied or error. Run subscribes to server errors, initialises
 * FirstSessionData and fills a UserToRegister. Its callback then asks the server for the social
 * account's status. If that account already has progress, a merge window lets the player join with
 * progress, clear the hermit progress and restart, or cancel. Otherwise the join starts directly.
 * A join runs two branches, the join requests and friend loading followed by getUsers, both held
 * by one MultipleLock, so OnJoinComplete fires only after both answers arrive.
 */
using System.Collections.Generic;
using Social;
using SimpleJSON;
using UnityEngine;
using winSystem;

public class FirstSessionBasePostLogin : System.IDisposable, IGetRequestAnswer
{
    /// <summary>
    /// Lock key released when the getUsers answer for the installed friends arrives.
    /// </summary>
    private const string KEY_LOCK_FRIENDS_LOADING = "friends_loading";
    /// <summary>
    /// Lock key released when the join request's answer arrives.
    /// </summary>
    private const string KEY_LOCK_JOIN_REQUEST = "join_request";

    private MergeAccountsWindow mWindowInstance;

    /// <summary>
    /// Created anew by each SendJoinRequest; its OnUnlocked fires OnJoinComplete once both keys are
    /// released.
    /// </summary>
    private MultipleLock mJoinProcessLock;

    private System.Action mOnComplete;
    private System.Action mOnDenied;
    private System.Action mOnError;

    private System.Action mOnInfoReceived;

    private UserToRegister mUserToRegister;

    public FirstSessionBasePostLogin(System.Action onComplete, System.Action onDenied, System.Action onError, System.Action onAccountInfoReceived = null)
    {
        mOnInfoReceived = onAccountInfoReceived;
        mOnComplete = onComplete;
        mOnDenied = onDenied;
        mOnError = onError;
    }

    bool IGetRequestAnswer.isDestroyable { get { return false; } }

    /// <summary>
    /// Every reference is null-checked, so this can run before Run or in the middle of the flow.
    /// FirstSessionData.Clear balances the Init done in Run. The getSocialAccountStatus handler
    /// installed by ProceedLoginHandling is reset here too.
    /// </summary>
    public virtual void Dispose()
    {
        ServerCommunicator.OnServerAnswerError -= OnServerAnswerError;

        if (mUserToRegister != null)
        {
            mUserToRegister.Dispose();
            mUserToRegister = null;
        }
        if (mJoinProcessLock != null)
        {
            mJoinProcessLock.OnUnlocked -= OnJoinComplete;
            mJoinProcessLock = null;
        }

        mOnComplete = null;
        mOnInfoReceived = null;
        mOnDenied = null;
        mOnError = null;

        SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getSocialAccountStatus, null);
        if (mWindowInstance != null)
        {
            mWindowInstance.OnAnonymousSelected -= OnChooseHermitProgress;
            mWindowInstance.OnSocialSelected -= OnChooseSocialProgress;
            mWindowInstance.OnDiscard -= OnCancelToJoinSocialAccount;
            mWindowInstance = null;
        }

        FirstSessionData.Clear();
    }

    public void Run()
    {
        // Any error reported through this event calls mOnError until Dispose removes the
        // subscription.
        ServerCommunicator.OnServerAnswerError += OnServerAnswerError;

        FirstSessionData.Init();
        mUserToRegister = new UserToRegister();

        // ProceedLoginHandling runs when FillUserData invokes its callback, and it reads
        // mUserToRegister.id at that point.
        mUserToRegister.FillUserData(ProceedLoginHandling);
    }

    private void ProceedLoginHandling()
    {
        // The handler is installed before Send so the answer reaches HandleGetSocialAccountStatus,
        // which clears it again when done.
        SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getSocialAccountStatus, HandleGetSocialAccountStatus);
        SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getSocialAccountStatus, this, "social_id", mUserToRegister.id);
    }

    /// <summary>
    /// Only account_status "account_has_progress" leads to the merge window. Any other value,
    /// including a missing one, is treated as a new social account. The hermit side is built only
    /// from last_update_time, parsed as a Unix timestamp; long.Parse throws if that string is
    /// missing or not numeric.
    /// </summary>
    private void HandleGetSocialAccountStatus(JSONNode json)
    {
        JSONNode body = json["body"];

        if (body["account_status"].Value == "account_has_progress")
        {
            PlayerToMerge socPlayer = new PlayerToMerge(body);
            long hermitUnixTime = long.Parse((string)(body["data"]["hermit_user"]["last_update_time"]));
            System.DateTime hermitTime = TimeUtils.FromUnixTimestamp(hermitUnixTime);
            PlayerToMerge hermitPlayer = new PlayerToMerge(hermitTime);

            OnSocialAccountHasProgress(socPlayer, hermitPlayer);
        }
        else
        {
            OnVirginSocialAccount();
        }

        // The optional info callback runs after either branch has started, not after the join
        // finishes.
        if (mOnInfoReceived != null) SaveCalls.Call(mOnInfoReceived);
        SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getSocialAccountStatus, null);
    }

    private void OnSocialAccountHasProgress(PlayerToMerge socialPlayer, PlayerToMerge hermitPlayer)
    {
        Statistics.StatisticsEvent.OnHermitShowSocProgressWnd();

        MergeAccountsWindowInfo info = new MergeAccountsWindowInfo();
        info.SetInfo(hermitPlayer, socialPlayer);
        WinManager.instance.ShowWindow(info);
        // The window is fetched back from WinManager after ShowWindow so its three events can be
        // hooked.
        mWindowInstance = (MergeAccountsWindow)WinManager.instance.GetWindow(BaseWindow.EType.MergeAccounts);

        InitMergeAccountCallbacks();
    }

    /// <summary>
    /// Cancelling the merge puts the network back into non-real mode before reporting the denial.
    /// </summary>
    private void OnCancelToJoinSocialAccount()
    {
        Statistics.StatisticsEvent.OnHermitCancelJoinSocAcc();

        SNManager.instance.InitNetwork(false);
        SaveCalls.Call(mOnDenied);
    }

    private void OnChooseHermitProgress()
    {
        SendJoinRequest(true);
    }

    /// <summary>
    /// Keeps the social account's progress: the server clears the hermit progress, and HandleAnswer
    /// then restarts the game.
    /// </summary>
    private void OnChooseSocialProgress()
    {
        SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.clearHermitProgress, this, "social_id", mUserToRegister.id);
    }

    private void OnVirginSocialAccount()
    {
        SendJoinRequest(false);
    }

    /// <summary>
    /// true comes from choosing hermit progress in the merge window and sends
    /// joinToSocialAccountWithProgress. false comes from a new social account and sends
    /// joinToVirginSocialAccount followed by getCurrentUser.
    /// </summary>
    private void SendJoinRequest(bool hasSocialProgress)
    {
        ISocialNetwork network = SNManager.instance.network;

        mJoinProcessLock = new MultipleLock();
        mJoinProcessLock.OnUnlocked += OnJoinComplete;

        // Both keys are taken before any request or friend loading starts, so an early answer
        // cannot fully unlock the lock and finish the join prematurely.
        mJoinProcessLock.Lock(KEY_LOCK_JOIN_REQUEST);
        mJoinProcessLock.Lock(KEY_LOCK_FRIENDS_LOADING);

        network.LoadAllFriends(OnAllSocialFriendsLoaded);

        List<RequestFormat> requests = new List<RequestFormat>();
        JSONClass data = mUserToRegister.GetRegisterData();
        // Registration data goes out together with the social network's access token.
        data.Add("social_token", network.accessToken);
        if (hasSocialProgress)
        {
            requests.Add(new RequestFormat(RequestBehaviour.Requests.joinToSocialAccountWithProgress, data.ToString()));
        }
        else
        {
            requests.Add(new RequestFormat(RequestBehaviour.Requests.joinToVirginSocialAccount, data.ToString()));
            requests.Add(new RequestFormat(RequestBehaviour.Requests.getCurrentUser));
        }

        // HandleAnswer looks only at requests[0], so the new-account pair is handled as
        // joinToVirginSocialAccount.
        SingletonBehaviour<RequestBehaviour>.instance.SendSeveral(this, requests.ToArray());
    }


    private void OnAllSocialFriendsLoaded()
    {
        GetFriendsInfoFromServer();
    }

    private void GetFriendsInfoFromServer()
    {
        string idsJson = JsonUtils.MakeJsonArray(SNManager.instance.network.allInstalledFriends, true);
        SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.getUsers, idsJson, this);
    }


    /// <summary>
    /// The handler is detached and the lock dropped before mOnComplete runs, since that callback
    /// may dispose this object.
    /// </summary>
    private void OnJoinComplete()
    {
        GameEventsDispatcher.DispatchJoinedToSocialNetwork();
        mJoinProcessLock.OnUnlocked -= OnJoinComplete;
        mJoinProcessLock = null;
        SaveCalls.Call(mOnComplete);
    }

    /// <summary>
    /// Any nonzero error code reports mOnError and returns. The lock keys stay held, so
    /// OnJoinComplete does not fire after a failure.
    /// </summary>
    void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
    {
        if (errorCode != 0)
        {
            SaveCalls.Call(mOnError);
            return;
        }
        
        switch (requests[0])
        {
            case RequestBehaviour.Requests.clearHermitProgress:
                GameEventsDispatcher.DispatchJoinedToSocialNetwork();
                GameModel.RestartGame();
                break;
            case RequestBehaviour.Requests.joinToVirginSocialAccount:
            case RequestBehaviour.Requests.joinToSocialAccountWithProgress:
                mUserToRegister.CopySocialDataToUser(false);
                // User data is updated from the social data before the join key is released.
                mJoinProcessLock.Unlock(KEY_LOCK_JOIN_REQUEST);
                break;
            case RequestBehaviour.Requests.getUsers:
                mJoinProcessLock.Unlock(KEY_LOCK_FRIENDS_LOADING);
                // Once friends info is in, active quests are requested with no answer handler.
                SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getActiveQuests, null);
                break;
        }
    }

    private void OnServerAnswerError()
    {
        SaveCalls.Call(mOnError);
    }

    private void InitMergeAccountCallbacks()
    {
        mWindowInstance.OnAnonymousSelected += OnChooseHermitProgress;
        mWindowInstance.OnSocialSelected += OnChooseSocialProgress;
        mWindowInstance.OnDiscard += OnCancelToJoinSocialAccount;
    }

}
