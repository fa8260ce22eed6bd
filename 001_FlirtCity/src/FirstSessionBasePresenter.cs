/*
 * Base state machine for the first-session dialog. One EState value drives every flag the dialog
 * reads, and the dialog re-reads them on OnStateUpdated. Subclasses supply the message and the
 * "not now" handling, and change state only through SetState.
 */
using System;
using winSystem;

public abstract class FirstSessionBasePresenter : IFirstSessionDialogPresenter
{
    protected enum EState
    {
        WaitingForInit,
        AskForLogin,
        ChoosingSex,
        AnonymSession,
        AskForLoginLastTime,
        UserAgreedToLogin,
        WaitingForLoginFromGame, //get after user agree to login, true social API request began
        UserRefusedToLogin,
        FinishLoginFromGame,
    }

    protected EState state { get; private set; }

    public event System.Action OnStateUpdated;
    /// <summary>
    /// The window closes in any of three states: agreed to login, anonymous session, or finished.
    /// </summary>
    public bool closeWindow { get { return state == EState.UserAgreedToLogin || state == EState.AnonymSession|| state == EState.FinishLoginFromGame; } }
    public bool showChooseAvatar { get { return state == EState.ChoosingSex; } }
    public bool showButtons { get { return state == EState.AskForLogin || state == EState.AskForLoginLastTime; } }
    public bool showNotNowButton { get { return state == EState.AskForLogin || state == EState.AskForLoginLastTime; } }
    public bool showExtendedDialog { get { return state == EState.AskForLoginLastTime; } }
    /// <summary>
    /// Loading shows while waiting for initialisation or for the social login started from the
    /// game.
    /// </summary>
    public bool loadingState { get { return state == EState.WaitingForInit || state == EState.WaitingForLoginFromGame; } }
    public abstract string message { get; }

    public abstract void OnClickNotNow();

    public virtual void OnClickLogin()
    {
        SetState(EState.UserAgreedToLogin);
    }

    public void ChooseAvatarOnClickLogin()
    {
        SetState(EState.UserAgreedToLogin);
    }

    public virtual void ChooseAvatarOnChooseSex(bool isMale)
    {
        SetState(EState.AnonymSession);
    }


    /// <summary>
    /// A background click ends the dialog only after the player has refused to log in.
    /// </summary>
    public virtual void OnClickBackground()
    {
        if (state == EState.UserRefusedToLogin)
        {
            SetState(EState.FinishLoginFromGame);
        }
    }

    /// <summary>
    /// Unchanged states raise nothing, so setting the same state twice runs the handlers once.
    /// </summary>
    protected void SetState(EState newState)
    {
        if (state != newState)
        {
            state = newState;
            SaveCalls.Call(OnStateUpdated);
        }
    }
}
