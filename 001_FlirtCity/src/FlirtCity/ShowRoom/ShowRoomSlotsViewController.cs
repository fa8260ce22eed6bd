/*
 * Horizontal scroll list of show-room set slots. The controller expands the active set in place
 * and moves the other slots aside with tweens. Init builds one slot per set, sorted by unlock
 * level, and creates one shared item dialog. It subscribes to drag start, which clears the active
 * set, and to active-set changes, which show the lock screen and queue UpdateScroll. UpdateScroll
 * tweens the slot positions, keeps the scroll view following the selected slot each frame, then
 * clears the lock screen. Destroy removes the subscriptions and timers that Init and UpdateScroll
 * add.
 */
using System.Collections.Generic;
using FlirtCity.ShopNS;
using Slots;
using UnityEngine;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotsViewController : BaseSlotsController
	{
		public SlotsContainer slotsContainer;
		public UIGrid slotsGrid;
		public UIScrollView scrollView;
		public ItemDialog itemInfoDialogPrefab;
		public GameObject itemInfoDialogRoot;
		public Transform panelAnchor;
		public GameObject lockScreen;
		
		ShowRoomPresenter mPresenter;
		TabScroller mTabScroller;
		Transform mLastSelectedSlot;
		
		public void Init(ShowRoomPresenter presenter)
		{
			mPresenter = presenter;
			Init( slotsContainer );
			// Old children are removed before the dialog and slots are rebuilt.
			GameObjectUtils.ClearChildren(slotsGrid.gameObject);
			ItemDialog itemInfoDialog = GameObjectUtils.AddChild<ItemDialog>(itemInfoDialogRoot, itemInfoDialogPrefab, true, true);
			itemInfoDialog.Init(scrollView);
			Dictionary<int, ShowRoomPresenter.ItemsToShowStruct> itemsToShow = mPresenter.GetItemsToShow();
			List<ShowRoomPresenter.ItemsToShowStruct> itemsToShowList = new List<ShowRoomPresenter.ItemsToShowStruct>();
			foreach (var pair in itemsToShow)
			{
				itemsToShowList.Add(pair.Value);
			}
			
			itemsToShowList.Sort(CompareItemsToShow);
						
			List<BaseSlotData> data = new List<BaseSlotData>();
			foreach(var item in itemsToShowList)
			{
				// The set id comes from the first item, so each set is expected to have at least
				// one item.
				data.Add( new ShowRoomSlotData(mPresenter, item.items[0].setId, item, itemInfoDialog));
			}
			
			Show(data, null);
			scrollView.onDragStarted += ResetSelectedSlot;
			
			mPresenter.OnActiveSetIdChange += OnActiveSetIdChange;
			
			mTabScroller = new TabScroller(scrollView, panelAnchor);

			// The first layout is done through the same queued path as later set changes.
			EventDispatcher.instance.AddSingleCall( UpdateScroll, false );
		}

		void OnActiveSetIdChange()
		{
			lockScreen.SetActive(true);
			EventDispatcher.instance.AddSingleCall( UpdateScroll, false );
		}

		/// <summary>
		/// Ascending unlock level, then set id descending within a level. Example: levels 5 and 3
		/// put the level 3 set first; at equal level, set 12 comes before set 10.
		/// </summary>
		int CompareItemsToShow(ShowRoomPresenter.ItemsToShowStruct a, ShowRoomPresenter.ItemsToShowStruct b)
		{		
			if(a.unlockLevel == b.unlockLevel)
				return b.items[0].setId.CompareTo(a.items[0].setId);
			return a.unlockLevel.CompareTo(b.unlockLevel);
		}

		public void Destroy()
		{
			scrollView.onDragStarted -= ResetSelectedSlot;
			mPresenter.OnActiveSetIdChange -= OnActiveSetIdChange;
			Singleton<Timer>.instance.Remove(RestrictScrollWithinBounds);
			Singleton<Timer>.instance.Remove(OnSlotAnimationEnd);
			EventDispatcher.instance.OnUpdate -= UpdateSlotsViewsWhileAnim;
		}
		
		public void UpdateView()
		{
			UpdateSlots();
		}
		
		public ShowRoomSlot GetSlotInCenter()
		{
			// Finds the slot whose world x is nearest zero. It returns it only if its content
			// reports unlock level -1, and returns null otherwise or when there are no slots.
			float minDist = float.MaxValue;
			int index = -1;
			
			for(int i = 0; i < mSlots.Count; i++)
			{
				float dist = Mathf.Abs(mSlots[i].transform.position.x);
				if(dist < minDist)
				{
					minDist = dist;
					index = i;
				}
			}
			
			if(index == -1)
			{
				return null;
			}
			
			ShowRoomSlot slot = GetSlotByIndex(index);
			
			if(slot != null && slot.GetUnlockLevel() == -1)
				return slot;
			else 
				return null;
		}

		ShowRoomSlot GetSlotByIndex(int index)
		{
			return mSlots[index].GetContent() as ShowRoomSlot;
		}
		
		void ResetSelectedSlot ()
		{
			// Any drag clears the active set, which collapses the list through
			// OnActiveSetIdChange.
			mPresenter.SetActiveSet(-1);
		}

		void UpdateScroll()
		{
			float animDuration = 0f;
			
			// Pending callbacks from an earlier animation are cancelled so they do not fire
			// partway through this one.
			Singleton<Timer>.instance.Remove(RestrictScrollWithinBounds);
			Singleton<Timer>.instance.Remove(OnSlotAnimationEnd);
			
			if(mPresenter.activeSetId == -1)
			{
				for(int i = 0;  i < mSlots.Count; i++)
				{
					ShowRoomSlot content = GetSlotByIndex(i);
					// Collapsed layout puts slot i at i times cellWidth. With cellWidth 200, slot
					// 3 goes to 600.
					float newXPos = i * slotsGrid.cellWidth;

					TweenPosition pos = mSlots[i].GetComponent<TweenPosition>();
					if(pos == null)
					{
						pos = AddPositionTweener(i);
					}
					
					if(pos != null)
					{
						if(content != null) 
						{
							TweenWidth wd = content.GetWidthTweener();
							// Duration and curve are copied from the content's width tween so
							// movement matches the resize.
							pos.duration = wd.duration;
							pos.animationCurve = wd.animationCurve;
						}
						
						pos.SetStartToCurrentValue();
						pos.to = new Vector3(newXPos, mSlots[i].transform.localPosition.y, mSlots[i].transform.localPosition.z);
						pos.ResetToBeginning();
						pos.PlayForward();
						animDuration = pos.duration;
					}
				}
				
				Singleton<Timer>.instance.AddDelayCall( OnSlotAnimationEnd, animDuration );
				Singleton<Timer>.instance.AddDelayCall( RestrictScrollWithinBounds, animDuration );

				// Per-frame updates run until RestrictScrollWithinBounds removes them.
				EventDispatcher.instance.OnUpdate += UpdateSlotsViewsWhileAnim;
			}
			else
			{
				// Finds the active set's slot, falling back to index 0 if none matches.
				int index = 0;
				for(int i = 0; i < mData.Count; i++)
				{
					var dataItem = mData[i] as ShowRoomSlotData;
					if(dataItem != null && dataItem.presenter.activeSetId == dataItem.setId)
					{
						index = i;
						break;
					}
				}
				BaseNGUISlot centerSlot = mSlots[index];
				ShowRoomSlot centerSlotContent = slotContentPrefab as ShowRoomSlot;
				float expandedWidth = centerSlotContent.GetOpenedWidth();
				float collapsedWidth = centerSlotContent.GetClosedWidht();
				// Widths come from the content prefab. Example: opened 600 and closed 200 with
				// cellWidth 220 give 200 + 220 = 420.
				float centerSlotMoveCompensation = (expandedWidth-collapsedWidth)*0.5f + slotsGrid.cellWidth;
				
				float centerPos = centerSlot.transform.localPosition.x;

				for (int i = 0; i < mSlots.Count; i++)
				{	
					// The expanded slot stays put and only its neighbours move.
					if (i == index) continue;
					
					ShowRoomSlot content = GetSlotByIndex(i);
					
					float basePos = centerPos + (i < index ? -1 : 1)*centerSlotMoveCompensation;
					int deltaIndex = index + (i < index ? -1 : 1);					
					// The nearest neighbour on each side sits at center ±compensation, and each
					// one beyond adds cellWidth. With 420 and 220, index+2 lands at center+640.
					float rPos = basePos + (i - deltaIndex)*slotsGrid.cellWidth;
					TweenPosition pos = mSlots[i].GetComponent<TweenPosition>();
					if(pos == null)
					{
						pos = AddPositionTweener(i);
					}

					if(content != null) 
					{
						TweenWidth wd = content.GetWidthTweener();
						pos.duration = wd.duration;
						pos.animationCurve = wd.animationCurve;
					}
					
					pos.SetStartToCurrentValue();
					pos.to = new Vector3(rPos, mSlots[i].transform.localPosition.y, mSlots[i].transform.localPosition.z);
					pos.ResetToBeginning();
					pos.PlayForward();
					animDuration = pos.duration;
				}

				mLastSelectedSlot = centerSlot.transform;
				// Starts scrolling toward the expanded slot; this branch schedules no bounds
				// restriction.
				mTabScroller.ScrollTo(mLastSelectedSlot, false, false);
				
				Singleton<Timer>.instance.AddDelayCall( OnSlotAnimationEnd, animDuration );
			}
		}

		TweenPosition AddPositionTweener(int index)
		{
			TweenPosition pos = mSlots[index].gameObject.AddComponent<TweenPosition>();
			return pos;
		}		
		
		void OnSlotAnimationEnd()
		{
			// Hides the lock screen shown by OnActiveSetIdChange and tells the last centred slot's
			// content that its animation ended.
			lockScreen.SetActive(false);
			if(mLastSelectedSlot != null)
			{
				BaseNGUISlot lastSlot = mLastSelectedSlot.GetComponent<BaseNGUISlot>();
				ShowRoomSlot curContent = lastSlot.GetContent() as ShowRoomSlot;
				if( curContent != null )
				{
					curContent.OnAnimationEnd();
				}
			}
		}

		void RestrictScrollWithinBounds()
		{
			EventDispatcher.instance.OnUpdate -= UpdateSlotsViewsWhileAnim;
			scrollView.UpdateScrollbars(true);
			// Refreshes the scrollbars, then springs the view back within bounds horizontally with
			// animation, not instantly.
			scrollView.RestrictWithinBounds(false, true, false);
		}

		void UpdateSlotsViewsWhileAnim()
		{
			if(mLastSelectedSlot != null)
			{
				// Keeps the view following the selected slot while positions tween.
				mTabScroller.ScrollTo(mLastSelectedSlot, false, true);
			}
			
			UpdateSlotsVisibility();
		}
	}
}
