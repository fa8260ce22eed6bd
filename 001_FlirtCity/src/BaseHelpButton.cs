/*
 * Wish button for helping a friend, whose state starts Undefined and becomes Idle when help is
 * possible, Helped when the friend's help skill equals this wish, Disable otherwise, or Wait when
 * set from outside. The six-argument ShowData stores the friend id, bot transform and cameras
 * before the base display, wrapped in start and end hooks. UpdateData recomputes the state, and
 * only a real state change calls OnUpdateState. Clicks are ignored while waiting; otherwise a gift
 * or warning sound plays and the click callback receives the wish index.
 */
using UnityEngine;

public abstract class BaseHelpButton : WishButton {
	protected int friendId;
	protected Transform mFriendBotTransf;
	protected Camera mUiCamera;
	protected Camera mBotCamera;
	
	protected enum State_E {
		Undefined,
		Idle,
		Wait,
		Helped,
		Disable
	}

	State_E _state;
	
	protected State_E state {
		get {
			return _state;
		}
		
		set {
			if (value == _state) {
				return;
			}
			
			_state = value;
			OnUpdateState();
		}
	}

	protected abstract void OnUpdateState();

	public override void ShowData(int wishIndex, bool isWanted) {
		base.ShowData(wishIndex, isWanted);
	}

	public void ShowData(int wishIndex, bool isWanted, int friendId, Transform friendBotTransf, Camera uiCamera, Camera botCamera) {
		OnShowDataStart();
		this.friendId = friendId;
		mFriendBotTransf = friendBotTransf;
		mUiCamera = uiCamera;
		mBotCamera = botCamera;
		ShowData(wishIndex, isWanted);
		OnShowData();
	}
	
	public override void UpdateData(bool isWanted) {
		base.UpdateData(isWanted);
		UpdateState();
		OnUpdateData();
	}

	public void SetWaitState() {
		state = State_E.Wait;
	}
	
	protected override void OnClick() {
		if (state == State_E.Wait) {
			return;
		}
		if(state == State_E.Idle) {
			SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.send_gift);
		} else {
			SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.button_warning);
		}
		SaveCalls.Call(onButtonClick, wishIndex);
	}

	protected void UpdateState() {
		if (Singleton<Inbox>.instance.friendsHelp.CanHelp(friendId, wishIndex)) {
			state = State_E.Idle;			
		} else if (Singleton<Inbox>.instance.friendsHelp.GetHelpSkill(friendId) == wishIndex) {
			state = State_E.Helped;
		} else {
			state = State_E.Disable;
		}
	}

	protected virtual void OnShowDataStart() { }
	protected virtual void OnShowData() { }
	protected virtual void OnUpdateData() { }
	public virtual void Terminate() {}
}
