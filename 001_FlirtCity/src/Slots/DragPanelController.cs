/*
 * Watches a clipped NGUI panel and raises OnSlotShow or OnSlotHide with a slot index whenever a
 * slot's enabled state no longer matches whether it should be shown. Panel clip moves and explicit
 * Update calls trigger the check. A slot that forces itself on, the slot being dragged, and a slot
 * without a widget always count as visible. Init subscribes to the panel and scroll events, and
 * OnDestroy removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Slots
{
    public class DragPanelController
    {
        private UIPanel mPanel;
        private UIScrollView mScroll;

        private List<IBaseSlot> mSlots = new List<IBaseSlot>();
        private IBaseSlot mDraggedSlot;

        public event Action<int> OnSlotShow;
        public event Action<int> OnSlotHide;

        public void Init(UIPanel panel, UIScrollView scroll)
        {
            mPanel = panel;
            mScroll = scroll;

            mPanel.onClipMove += OnMove;
            mScroll.onDragStarted += OnDragStarted;
            mScroll.onDragFinished += OnDragFinished;
        }

        public void Clear()
        {
            mSlots.Clear();
        }

        public void OnDestroy()
        {
            Clear();

            mPanel.onClipMove -= OnMove;
            mScroll.onDragStarted -= OnDragStarted;
            mScroll.onDragFinished -= OnDragFinished;
        }

        public void SetSlots(List<IBaseSlot> slots)
        {
            // The given list is stored as it is and checked at once.
            mSlots = slots;
            Update();
        }

        public void Update()
        {
            OnMove(mPanel);
        }

        private void OnDragStarted()
        {
            GameObject obj = UICamera.currentTouch.dragged;
            Transform objTransform = obj.transform;

            mSlots.ClearNullValues();

            // The first slot that reports the dragged transform is remembered until the drag ends,
            // which keeps it visible while it is moved.
            for (int i = 0; i < mSlots.Count; i++)
            {
                if (mSlots[i].IsDraggedNow(objTransform))
                {
                    mDraggedSlot = mSlots[i];
                    break;
                }
            }
        }

        private void OnDragFinished()
        {
            mDraggedSlot = null;
        }

        private void OnMove(UIPanel panel)
        {
            UpdateSlotsVisibility();
        }

        /// <summary>
        /// Only mismatched slots raise events. Example: slot 4 enabled but scrolled out of the
        /// panel raises OnSlotHide(4), and slot 5 disabled but now visible raises OnSlotShow(5).
        /// </summary>
        public void UpdateSlotsVisibility()
        {
            mSlots.ClearNullValues();
            for (int i = 0; i < mSlots.Count; i++)
            {
                IBaseSlot slot = mSlots[i];
                bool isEnabled = slot.isEnabled;
                if (isEnabled == IsShouldBeEnabled(slot, i))
                {
                    continue;
                }

                if (isEnabled)
                {
                    OnSlotHide.Call(i);
                }
                else
                {
                    OnSlotShow.Call(i);
                }
            }
        }

        /// <summary>
        /// The checks run from cheapest to the panel visibility test, which is reached only when
        /// the slot has a widget.
        /// </summary>
        private bool IsShouldBeEnabled(IBaseSlot slot, int index)
        {
            if (slot.isShouldBeEnabled)
            {
                return true;
            }
            if (mDraggedSlot == slot)
            {
                return true;
            }
            if (slot.GetWidget() == null)
            {
                return true;
            }
            return mPanel.IsVisible(slot.GetWidget());
        }
    }
}
