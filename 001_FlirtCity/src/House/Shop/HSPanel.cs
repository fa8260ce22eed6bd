/*
 * Drives the on-screen list of furniture for the slot being edited. The panel listens to the
 * presenter and shows itself with a tween only while the presenter is in EditingSlot. It fills a
 * reusable pool of HSSlot views from the model's sorted list for the chosen slot. Model changes
 * refresh only the active slots, and a DragPanelController reports which slots scroll into or out
 * of view. Init must be called before use, because it creates the pool and the controller.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Slots;
using House;

namespace House.Shop
{
	public class HSPanel: MonoBehaviour
	{
		//-----------------------------------------------------------
		// Methods
		//-----------------------------------------------------------
		public void	Init(HSPresenter presenter)
		{
			mSlots			= new List<HSSlot>();
			mPresenter		= presenter;
			mPresenter.OnStateChanged	+= OnPresenterStateChanged;
			mPresenter.model.OnStateChanged += OnItemsUpdated;

			showHideTweener.SetOnFinished(OnTweenComplete);
			showHideTweener.ResetToBeginning();
			// The panel starts hidden, and because isShowed reads activeSelf, this also marks it
			// as not shown.
			gameObject.SetActive(false);

			mDragPanelController = new DragPanelController();
			mDragPanelController.Init(scrollViewPanel, scrollView);
			mDragPanelController.OnSlotShow += OnSlotShow;
			mDragPanelController.OnSlotHide += OnSlotHide;
		}

		public void OnSwitchToNextSlot()
		{
			mPresenter.SelectNeighborSlot(true);
		}

		public void OnSwitchToPrevSlot()
		{
			mPresenter.SelectNeighborSlot(false);
		}

		//-----------------------------------------------------------
		// Private methods
		//-----------------------------------------------------------
		void OnDestroy()
		{
			mDragPanelController.OnDestroy();
			mDragPanelController.OnSlotShow -= OnSlotShow;
			mDragPanelController.OnSlotHide -= OnSlotHide;
		}

		void OnSlotShow(int index)
		{
			mSlots[index].Show();
		}

		void OnSlotHide(int index)
		{
			mSlots[index].Hide();
		}

		void	OnPresenterStateChanged()
		{
            UpdateView();
		}
		
		void UpdateView()
		{
			// Hiding leaves the object active until the tween ends, so isShowed stays true during
			// the hide.
			if (needToShow != isShowed)
				StartTween(needToShow);

			if (needToShow)
			{
				string strId = "ET_HOUSE_SLOT_" + mPresenter.choosedSlot.ToString();
				slotNameLabel.text = Singleton<FCLocalization>.instance.GetStr(strId);
				PopulateSlots();
				Furniture	selected = mPresenter.model.GetDisplayedFurnitureForSlot(mPresenter.choosedSlot);
				// If nothing is displayed in this slot yet, the first and lowest-level item is
				// passed through the model's display toggle.
				if (mSlots.Count > 0 && selected == null)
					mSlots[0].AutoTry();
			}
		}

		private	void	PopulateSlots()
		{
            scrollView.ResetPosition();

			IList<Furniture>	items = mPresenter.model.GetAllItemsForType(mPresenter.choosedSlot);
			if (items == null)
				items = new List<Furniture>();

			// The pool only grows: with 3 slots and 5 items, 2 slots are created; a later list of
			// 2 items reuses slots 0 and 1 and deactivates slots 2 to 4.
			while (items.Count > mSlots.Count)
			{
				HSSlot	slot = GameObjectUtils.AddChild<HSSlot>(slotContainer.gameObject, slotPrefab);
				slot.Init(mPresenter.model);
				mSlots.Add(slot);
			}

			for (int i = 0; i < items.Count; i++)
			{
				mSlots[i].gameObject.SetActive(true);
				mSlots[i].SetData(items[i]);
			}

			for (int i = items.Count; i < mSlots.Count; i ++)
				mSlots[i].gameObject.SetActive(false);

            slotContainer.Reposition();
            scrollView.ResetPosition();

			List<IBaseSlot> slotList = new List<IBaseSlot>();

			for (int a = 0; a < mSlots.Count; a++)
				slotList.Add(mSlots[a]);

			mDragPanelController.SetSlots(slotList);
		}

		void	OnItemsUpdated()
		{
			if (!isShowed)
				return;

			for (int i = 0; i < mSlots.Count; i++)
			{
				// Active slots always form a prefix of the pool, so the first inactive slot ends
				// the loop.
				if (!mSlots[i].gameObject.activeSelf)
					break;
			
				mSlots[i].UpdateView();
			}
		}

		void	StartTween(bool show)
		{
			if (show)
				gameObject.SetActive(true);
			showHideTweener.Play(show);
		}

		void	OnTweenComplete()
		{
			// A factor near zero means the reverse tween has finished; if the presenter asked to
			// show again during the hide, UpdateView starts the show tween.
			if (showHideTweener.tweenFactor <= 0.1f)
			{
				gameObject.SetActive(false);

				if (needToShow)
					UpdateView();
			}
		}

		bool	isShowed
		{
			get	{ return gameObject.activeSelf; }
		}

		bool needToShow
		{
			get { return mPresenter.state == HSPresenter.EState.EditingSlot; }
		}

		//-----------------------------------------------------------
		// Serialize variables
		//-----------------------------------------------------------
		public UITweener	showHideTweener;
		public HSSlot		slotPrefab;
		public UIGrid		slotContainer;
		public UIScrollView	scrollView;
		public UILabel		slotNameLabel;
        public UIPanel      scrollViewPanel;

		//-----------------------------------------------------------
		// Private variables
		//-----------------------------------------------------------
		private HSPresenter		mPresenter;
		private List<HSSlot>	mSlots;
		private DragPanelController mDragPanelController;
	}
}
