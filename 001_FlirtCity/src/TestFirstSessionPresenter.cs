/*
 * A first-session presenter that uses its state name as the message. "Not now" moves from the
 * first login prompt to choosing a sex, and from the last prompt to refusal. After a sex is
 * chosen, a delayed call of 2 Timer units sets the last-login-prompt state and reopens the window
 * through the given callback.
 */
using UnityEngine;
using System;

public class TestFirstSessionPresenter : FirstSessionBasePresenter
{
	Action			mShowWindow;
	
	public TestFirstSessionPresenter(Action showWindow)
	{
		mShowWindow = showWindow;
	}
	
	public override void OnClickNotNow()
	{
		if (state == EState.AskForLogin)
		{
			SetState(EState.ChoosingSex);
		}
		else if (state == EState.AskForLoginLastTime)
		{
			SetState(EState.UserRefusedToLogin);
		}
		else
		{
			//nothing to do			
		}
	}
	
	public override string message {
		get {
			return state.ToString();
		}
	}
	
	public override void ChooseAvatarOnChooseSex(bool isMale) 
	{
		base.ChooseAvatarOnChooseSex(isMale);
		
		if (isMale)
		{   
			Debug.LogWarning("[TestFirstSessionDialog] you are the real man!");
		}
		
		Singleton<Timer>.instance.AddDelayCall(DEBUG_EmulateAfterAnonymSession, 2);
	}
	
	void DEBUG_EmulateAfterAnonymSession()
	{
		SetState(EState.AskForLoginLastTime);
		
		mShowWindow();
	}
}
