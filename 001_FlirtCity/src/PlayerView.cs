/*
 * Drives one seat of the show: photo panel, image, dialog, an optional points stand and an
 * optional animator. The view without a stand is the target. A killed view hides all its parts and
 * ignores later updates. Each Play method either triggers the animator or, when there is none,
 * raises its end event at once, so listeners waiting on it are not left hanging. The show ends
 * through WinShow or LoseShow, after which selection changes are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ShowLogic;

public class PlayerView : MonoBehaviour
{
	public PlayerImageView imageView;
	public PlayerPanel panel;
	public DialogView dialog;
	public PlayerStand stand;
	public Animator animator;
	public CheatFlyLabel petardPointsLabelPrefab;
	
	public event Action OnKillAnimEnd;
	public event Action<PlayerView> OnPetardBonusEnd;
	public event Action OnPointsBonusEnd;
	public event Action<PlayerView> OnFinishShowAnimEnd;

	private bool mIsUser;
	private CheatFlyLabel mPetardPointsLabelInst;

	private bool mIsKilled;
	private bool mIsShowFinished;
	
	bool isTarget { get { return stand == null; } }
	
	public void Init(Player player, int maxSkill, bool isUser, bool blindMode, bool isKilled)
	{
		mIsKilled = isKilled;
		if (mIsKilled)
		{
			KillPlayer();
			return;
		}
		
		mIsUser = isUser;
		mIsShowFinished = false;


		// Blind mode applies only to the target's panel, which is the view without a stand.
		if (blindMode && stand == null)
		{
			panel.ToBlindMode();
		}

		panel.SetPlayer(player);

		if (stand != null)
		{
			stand.SetPlayer(player, isUser);
		}

		imageView.Init(player, mIsUser);
		dialog.Hide();

		if (animator != null)
		{
			animator.SetBool("IsPlayer", mIsUser);
		}
	}

	void OnEnable()
	{
		if (animator != null)
		{
			// The player flag is applied again each time the object is enabled.
			animator.SetBool("IsPlayer", mIsUser);
		}
	}
	
	public void UpdateView(int maxSkill, int points, bool showPointsBonus, Dictionary<int,int> usedCheats)
	{
		if (mIsKilled)
			return;

		panel.UpdateStats(maxSkill);
		panel.UpdateCheats(usedCheats);
		if (stand != null)
		{
			stand.SetPoints(points);
			stand.pointBonusMarker.SetActive(showPointsBonus);
		}
	}

	public void SetEnable(bool value)
	{
		if (mIsKilled)
			return;

		if (mIsShowFinished)
			return;

		// The target's panel always stays selected, whatever value is passed.
		if (isTarget)
		{
			panel.SetSelected(true);
			return;
		}
		
		if(stand!=null)
			stand.SetSelected(value);
		
		panel.SetSelected(value);
	}

	void SetStandActive(bool value)
	{
		if (stand != null)
		{
			stand.gameObject.SetActive(value);
		}
	}
	
	void KillPlayer()
	{
		panel.gameObject.SetActive(false);
		SetStandActive(false);
		imageView.gameObject.SetActive(false);
		dialog.gameObject.SetActive(false);
		mIsKilled = true;
	}
	
	public void PlayKillAnimation()
	{
		if (animator != null)
		{
			animator.SetTrigger("Kill");
		}
		else
		{
			OnKillAnimEndCall();
		}
	}
	
	public void PlayPetardPointsAnimation(int value)
	{
		// A killed view reports the end at once, so the caller's sequence goes on.
		if (mIsKilled)
		{
			OnPetardBonusEndCall();
			return;
		}

		if (mPetardPointsLabelInst == null)
		{
			// The label is made once under the stand and drawn at the points label's depth, so
			// this call expects a view with a stand. Values of 0 or more pass true as the first
			// argument.
			mPetardPointsLabelInst = GameObjectUtils.AddChild(stand.gameObject, petardPointsLabelPrefab, true, true);
			mPetardPointsLabelInst.SetDepth(stand.pointLabel.depth);
		}
		mPetardPointsLabelInst.Animate(value >= 0, value.ToString(), OnPetardBonusEndCall);
	}
	
	public void PlayPointsBonusAnimation()
	{
		if (animator != null)
		{
			animator.SetTrigger("PointBonus");
		}
		else
		{
			OnPointsBonusEndCall();
		}
	}
	
	public void PlayPointsBonusHideAnimation()
	{
		if (animator != null)
		{
			animator.SetTrigger("PointBonusHide");
		}
	}
	
	public void ShowDialog(string message)
	{
		dialog.Show(message);
	}

	public void HideDialog()
	{
		dialog.Hide();
	}
	
	public Vector3 GetPlayerImagePosition()
	{
		return imageView.transform.position;
	}
	
	public void OnKillAnimEndCall()
	{
		// The view is hidden before listeners hear the kill has ended.
		KillPlayer();
		SaveCalls.Call(OnKillAnimEnd);
	}
	
	public void OnPetardBonusEndCall()
	{
		SaveCalls.Call(OnPetardBonusEnd, this);
	}
	
	public void OnPointsBonusEndCall()
	{
		SaveCalls.Call(OnPointsBonusEnd);
	}
	
	public ILoadable GetBotView()
	{
		return imageView.CharDrawer;
	}
	
	public void WinShow()
	{
		FinishShow(true);
	}

	public void LoseShow()
	{
		FinishShow(false);
	}

	void FinishShow(bool isWinner)
	{
		// The view is marked finished even when already killed, so SetEnable stays ignored
		// afterwards.
		mIsShowFinished = true;

		//Already killed
		if(mIsKilled)
		{
			return;
		}

		panel.FinishShow();

		if (animator != null)
		{
			// IsWinner is set before the ShowEnd trigger fires.
			animator.SetBool("IsWinner", isWinner);
			animator.SetTrigger("ShowEnd");
		}
	}

	public void FinishShowAnimEnd()
	{
		SaveCalls.Call(OnFinishShowAnimEnd, this);
	}

	public bool IsUser()
	{
		return mIsUser;
	}
}
