/*
 * Drives the two-dialog skill sequence with a small state machine and timed delays.
 * ShowSkillAnimation shows the acting player's dialog, and its timer ends it. Once the answer is
 * also in, OnTargetShowReady fires, and ShowTargetDialog then shows the target's dialog for its
 * own timed delay. OnAnimEnd fires once per sequence, when both the target dialog and the points
 * animation have ended, whichever comes second; mOnEndCalled prevents a repeat.
 */
using UnityEngine;
using Holders;

public class SkillAnimation : MonoBehaviour
{
    private const float SHOW_DIALOG_TIME = 3.1f;
    private const float DIALOG_DELAY_COEFF = 0.075f;

    public event System.Action OnPlayerShowDialogEnd;
    public event System.Action OnTargetShowDialog;
    public event System.Action OnTargetShowDialogEnd;
    public event System.Action OnTargetShowReady;
    public event System.Action OnAnimEnd;

    private E_State mState;
    public SkillAnim skillAnimPrefab;

    private SkillAnim mSkillAnim;

    private bool mAnswerReceived;
    private bool mPointsAnimEnded;
    private bool mOnEndCalled;

    public void Init()
    {
        mAnswerReceived = false;
        mPointsAnimEnded = false;
        mOnEndCalled = false;
        // A private SkillAnim is created from the prefab as a child of this object, with its local
        // transform reset.
        mSkillAnim = Instantiate(skillAnimPrefab);
        mSkillAnim.transform.parent = transform;
        mSkillAnim.transform.Reset();
        mSkillAnim.Init();
        mState = E_State.Init;
    }

    public void Destroy()
    {
        Terminate();
        mSkillAnim.Destroy();
    }

    public void ShowSkillAnimation(bool user, int playerIndex, int skill, string message)
    {
        mAnswerReceived = false;
        mPointsAnimEnded = false;
        mOnEndCalled = false;
        mState = E_State.ShowPlayerDialog;
        mSkillAnim.StopAnim();
        mSkillAnim.StartAnim(user, playerIndex, (StatType.EMain)skill,null);
        // message must be non-null, since its length sets the delay.
        Singleton<Timer>.instance.AddDelayCall(OnPlayerShowDialogEndCall, CalculateDelayForPhrase(message));
    }

    public void HideSkillAnimation()
    {
        mSkillAnim.StopAnim();
    }

    private void OnPlayerShowDialogEndCall()
    {
        mState = E_State.WaitTargetDialog;
        mSkillAnim.StopAnim();
        OnPlayerShowDialogEnd.Call();
        // If the answer arrived during the player dialog, the target stage is released now.
        if (mAnswerReceived)
        {
            OnTargetShowReady.Call();
        }
    }

    public void OnPointsAnimEnd()
    {
        mPointsAnimEnded = true;
        // Init is set again when the target dialog ends, so a points end arriving after it
        // finishes the sequence here.
        if (mState == E_State.Init && !mOnEndCalled)
        {
            mOnEndCalled = true;
            OnAnimEnd.Call();
        }
    }

    public void ShowTargetDialog(string message)
    {
        mState = E_State.ShowTargetDialog;
        OnTargetShowDialog.Call();
        Singleton<Timer>.instance.AddDelayCall(OnTargetShowDialogEndCall, CalculateDelayForPhrase(message));
    }

    private void OnTargetShowDialogEndCall()
    {
        mState = E_State.Init;
        OnTargetShowDialogEnd.Call();
        if (mPointsAnimEnded && !mOnEndCalled)
        {
            mOnEndCalled = true;
            OnAnimEnd.Call();
        }
    }

    public void Terminate()
    {
        mAnswerReceived = false;
        mPointsAnimEnded = false;
        mOnEndCalled = false;
        Singleton<Timer>.instance.Remove(OnPlayerShowDialogEndCall);
        Singleton<Timer>.instance.Remove(OnTargetShowDialogEndCall);
    }

    public void SkipAnimation()
    {
        // Cancels the timer of the stage in progress and runs its end at once; while waiting for
        // the answer, or in Init, nothing happens.
        switch (mState)
        {
            case E_State.ShowPlayerDialog:
                Singleton<Timer>.instance.Remove(OnPlayerShowDialogEndCall);
                OnPlayerShowDialogEndCall();
                break;
            case E_State.WaitTargetDialog:
                break;
            case E_State.ShowTargetDialog:
                Singleton<Timer>.instance.Remove(OnTargetShowDialogEndCall);
                OnTargetShowDialogEndCall();
                break;
        }
    }

    private float CalculateDelayForPhrase(string phrase)
    {
        // Example: 20 characters give 1.5 s, which is raised to the 3.1 s minimum; 60 characters
        // give 4.5 s.
        float delay = DIALOG_DELAY_COEFF * phrase.Length;
        return Mathf.Max(SHOW_DIALOG_TIME, delay);
    }

    public void OnSkillAnswer()
    {
        mAnswerReceived = true;
        // Outside WaitTargetDialog the flag is kept, and OnPlayerShowDialogEndCall acts on it
        // later.
        if (mState == E_State.WaitTargetDialog)
        {
            OnTargetShowReady.Call();
        }
    }

    /// <summary>
    /// Stages of one sequence; Init is both the idle state and the state after the target dialog
    /// ends.
    /// </summary>
    private enum E_State
    {
        Init,
        ShowPlayerDialog,
        WaitTargetDialog,
        ShowTargetDialog
    }
}
