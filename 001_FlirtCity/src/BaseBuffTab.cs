using System;
using UnityEngine;

/// <summary>
/// One tab of the buff shop or the storage window. Init runs once, on the first Init or Activate;
/// activating a tab shows it, fills its slots and hands its storage button to the presenter.
/// </summary>
public abstract class BaseBuffTab : MonoBehaviour
{
	protected StorageWindowPresenter mPresenter;
	protected IBuffAction mBuffActionHandler;

	bool mInited;

	public virtual string emptyTabLabel
	{
		get { return "ET_EMPTY_STORAGE"; }
	}

	/// <summary>
	/// True when emptyTabLabel speaks of the storage, so the shop shows its own message instead.
	/// </summary>
	public virtual bool onlyStorageTabLabel
	{
		get { return true; }
	}

	public abstract string storageButtonLabelKey { get; }
	public abstract Action storageButtonAction { get; }

	public bool isInited
	{
		get { return mInited; }
	}

	public void Init(StorageWindowPresenter presenter, IBuffAction buffActionHandler)
	{
		if (mInited)
			return;
		mInited = true;
		init(presenter, buffActionHandler);
	}

	public void Activate(StorageWindowPresenter presenter, IBuffAction buffActionHandler)
	{
		Init(presenter, buffActionHandler);

		gameObject.SetActive(true);
		UpdateSlots(false);
		OnActivate();

		mPresenter.SetButtonLabel(storageButtonLabelKey);
		mPresenter.SetButtonAction(storageButtonAction);
	}

	public void Deactivate()
	{
		OnDeactivate();
		gameObject.SetActive(false);
	}

	public virtual void OnActivate() { }
	public virtual void OnDeactivate() { }

	protected virtual void init(StorageWindowPresenter presenter, IBuffAction buffActionHandler)
	{
		mPresenter = presenter;
		mBuffActionHandler = buffActionHandler;
	}

	public abstract void UpdateSlots(bool refill = false);
	public abstract bool HasItemsToShow(bool isShop);
	public abstract bool IsEmpty();
}
