/*
 * Shows and hides a panel of cheat slots for super-action consumables when the main show presenter
 * raises its show and hide events. Init must run first, since it stores the presenter and
 * subscribes to those events; Destroy removes the subscriptions. Slots are built lazily on the
 * first unhide, one per fitting consumable. UpdateView refreshes the slots and then applies the
 * presenter's hideCheats flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ShowLogic;

namespace Show.View.Main
{
    public class CheatsPanel : MonoBehaviour
    {
        //===========================================================================
        //inspector props
        //===========================================================================

        public CheatSlot cheatSlotPrefab;
        public UIGrid cheatsGrid;
        public Animator animator;

        MainShowPresenter mShowPresenter;
        List<CheatSlot> mCheatSlots;
        List<TVShowButtonBubble> mCheatSlotsBubbles;

        //===========================================================================
        //public methods
        //===========================================================================

        public void Init(MainShowPresenter showPresenter)
        {
            this.mShowPresenter = showPresenter;
            mShowPresenter.OnShowButtons += UnhidePanel;
            mShowPresenter.OnHideButtons += HidePanel;
        }

        /// <summary>
        /// True only once at least one slot exists. If no consumable fits, it stays false, so every
        /// unhide calls CreateSlots again.
        /// </summary>
        bool slotsCreated
        {
            get
            {
                return mCheatSlots != null && mCheatSlots.Count > 0;
            }
        }

        void CreateSlots()
        {
            List<Consumable> consList = Shop.Instance.GetConsumableByType(Item.E_ItemType.EIT_SUPER_ACTIONS);
            List<Consumable> fitCons = new List<Consumable>();

            // Keeps only consumables that pass IsFit(false); for example, four super actions with
            // one failing give three slots.
            for (int i = 0;i <consList.Count; i++)
            {
                if (consList[i].IsFit(false))
                {
                    fitCons.Add(consList[i]);
                }
            }

            Singleton<GameModel>.instance.GetAdsManager().ResetCacheValue("CheatInShow");

            mCheatSlots = new List<CheatSlot>(fitCons.Count);
            // Bubbles are held in a parallel list at the same index as their slot, so HidePanel
            // can reset them directly.
            mCheatSlotsBubbles = new List<TVShowButtonBubble>(fitCons.Count);

            for (int i = 0; i < fitCons.Count; i++)
            {
                CheatSlot cheatSlot = GameObjectUtils.AddChild<CheatSlot>(cheatsGrid.gameObject, cheatSlotPrefab, true, false);
                mCheatSlots.Add(cheatSlot);
                cheatSlot.Init(mShowPresenter);
                cheatSlot.SetData(fitCons[i]);

                mCheatSlotsBubbles.Add(cheatSlot.bubble);
            }

            // Lays out the newly added slot children in the grid.
            cheatsGrid.Reposition();
        }

        public void Destroy()
        {
            mShowPresenter.OnShowButtons -= UnhidePanel;
            mShowPresenter.OnHideButtons -= HidePanel;

            if (slotsCreated)
            {
                // Only the list is cleared here; the slot objects stay as children of the grid.
                mCheatSlots.Clear();
            }
        }

        public void UpdateView()
        {
            if (slotsCreated)
            {
                for (int i = 0; i < mCheatSlots.Count; i++)
                {
                    mCheatSlots[i].UpdateData();
                }
            }

            // Slot data is refreshed before visibility is applied, so a panel shown here already
            // holds current values.
            if (mShowPresenter.hideCheats)
            {
                HidePanel();
            }
            else
            {
                UnhidePanel();
            }
        }

        void HidePanel()
        {
            if (animator != null)
            {
                // The opposite trigger is cleared first so that a pending Show cannot fire after
                // Hide when both are set before the animator consumes them.
                animator.ResetTrigger("Show");
                animator.SetTrigger("Hide");
            }

            if (slotsCreated)
            {
                for (int i = 0; i < mCheatSlotsBubbles.Count; i++)
                {
                    if (mCheatSlotsBubbles[i] != null)
                    {
                        mCheatSlotsBubbles[i].Reset();
                    }
                }
            }
        }


        void UnhidePanel()
        {
            if (!slotsCreated)
            {
                // Slots are built before the Show trigger, so the panel has content when it
                // animates in.
                CreateSlots();
            }

            if (animator != null)
            {
                animator.ResetTrigger("Hide");
                animator.SetTrigger("Show");
            }

        }
    }
}
