using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wish buttons shown when visiting a friend's house: one per wish, with the friend's chosen
/// wish flagged. Clicks go to the help logic; its messages show in a pooled popup. The buttons
/// follow the inbox's help data.
/// </summary>
public class BaseHelpButtonsController : MonoBehaviour, IHelpView
{
	public BaseHelpButton[] buttons;
	public Transform friendBotTransform;
	public Camera uiCamera;
	public Camera botCamera;

	protected List<BaseHelpButton> _slots;
	protected Player _friend;
	protected int _lastClickIndex;
	protected HelpLogicController _logicController;

	private ParentPrefabPool<FriendHelpInfoPopup> mHintPool;
	private FriendHelpInfoPopup mHint;

	public void Init(ParentPrefabPool<FriendHelpInfoPopup> hintPool)
	{
		mHintPool = hintPool;
		_logicController = new HelpLogicController(this);
		_slots = new List<BaseHelpButton>(buttons);
		foreach (var slot in _slots)
		{
			slot.onButtonClick = OnButtonClick;
		}
		Singleton<Inbox>.instance.OnChange += UpdateView;
	}

	protected void OnDestroy()
	{
		if (_logicController != null)
		{
			Singleton<Inbox>.instance.OnChange -= UpdateView;
		}
	}

	public void ShowButtons(Player friend)
	{
		_friend = friend;
		for (int i = 0; i < _slots.Count; i++)
		{
			int wishIndex = i + 1;
			_slots[i].ShowData(wishIndex, friend.wish == wishIndex, friend.systemId, friendBotTransform, uiCamera, botCamera);
		}
	}

	protected virtual void OnButtonClick(int a_helpIndex)
	{
		_lastClickIndex = a_helpIndex;
		HideInfo();
	}

	/// <summary>
	/// Called when a sent help did not reach the friend.
	/// </summary>
	protected virtual void OnGiftSentError()
	{
	}

	public void UpdateView()
	{
		if (_friend == null)
		{
			return;
		}
		for (int i = 0; i < _slots.Count; i++)
		{
			_slots[i].UpdateData(_friend.wish == i + 1);
		}
	}

	public void ShowInfo(string tag, Action onInfoButClick, string buttonTag)
	{
		HideInfo();
		mHint = mHintPool.GetObject();
		string buttonText = string.IsNullOrEmpty(buttonTag) ? null : Singleton<FCLocalization>.instance.GetStr(buttonTag);
		mHint.Show(Singleton<FCLocalization>.instance.GetStr(tag), onInfoButClick, buttonText);
	}

	private void HideInfo()
	{
		if (mHint != null)
		{
			mHint.Reset();
			mHintPool.ReturnObject(mHint);
			mHint = null;
		}
	}
}
