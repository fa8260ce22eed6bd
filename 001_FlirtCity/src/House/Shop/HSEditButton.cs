/*
 * Drives the house-shop edit button. Clicks step HSPresenter through its states, and the sprites,
 * lock view and delayed help hint follow OnStateChanged. Init must be given the presenter before
 * any click, since every handler uses it. When the house shop is unavailable, the locked container
 * shows, and a click pops up the unlock level instead. HSItems, also declared here, treats two
 * furniture items as conflicting when they share a slot.
 */
using System.Text;
using UnityEngine;

namespace House.Shop
{
    public class HSEditButton : MonoBehaviour
    {
        private const string BACK_SPRITE_NAME_NORM = "SlotGreen";
        private const string BACK_SPRITE_NAME_EDIT = "SlotPurple";

        private const string ICON_SPRITE_NAME_OPENED = "houseEditorIcon";
        private const string ICON_SPRITE_NAME_CLOSED = "houseStyleIcon";
        
        public GameObject unlockedContainer;
        public GameObject lockedContainer;

        public PopUpHint hintPrefab;
        public GameObject hintRoot;

        public UISprite backSprite;
        public UISprite iconSprite;

        public GameObject editHint;
        public GameObject newSignWrapper;

        public UILabel lockLabel;

        HSPresenter mPresenter;

        public void Init(HSPresenter presenter)
        {
            editHint.SetActive(false);
            mPresenter = presenter;
            mPresenter.OnStateChanged += UpdateView;
            // The current state is drawn at once instead of waiting for the first change.
            UpdateView();
        }

        public void OnButtonClick()
        {
            // The lock is read from the container that EnableEditState set during the last
            // UpdateView.
            if (lockedContainer.activeSelf)
            {
                ShowLockedMessage();
                return;
            }

            // NotActive opens the shop and ChoosingSlot closes it. EditingSlot first deselects the
            // slot, then closes the shop.
            switch (mPresenter.state)
            {
                case HSPresenter.EState.NotActive:
                    mPresenter.ActivateShop();
                    break;
                case HSPresenter.EState.ChoosingSlot:
                    mPresenter.DeactivateShop();
                    break;
                case HSPresenter.EState.EditingSlot:
                    mPresenter.DeselectSlot();
                    mPresenter.DeactivateShop();
                    break;
            }
        }

        /// <summary>
        /// Returns false only in NotActive. Otherwise one click step runs, and true is returned
        /// even when the button is locked and only the message appears.
        /// </summary>
        public bool ToPrevState()
        {
            if (mPresenter.state == HSPresenter.EState.NotActive) return false;

            OnButtonClick();
            return true;
        }

        // special button for debugging purpose 
        [ContextMenu("TestEditing")]
        void TestEditing()
        {
            // Selects the hall poster slot from the Inspector context menu.
            mPresenter.SelectSlot(PlayerRoom.E_RoomSlots.HallPoster);
        }

        void UpdateView()
        {
            // Nothing is updated until the presenter has a room.
            if (mPresenter.room != null)
            {
                CheckStoreAvailability();
                // The new sign is hidden by default and shown again only in NotActive.
                newSignWrapper.gameObject.SetActive(false);
                ChangeHouseEditHelpHintState();
                switch (mPresenter.state)
                {
                    case HSPresenter.EState.NotActive:
                        newSignWrapper.gameObject.SetActive(true);
                        backSprite.spriteName = BACK_SPRITE_NAME_EDIT;
                        iconSprite.spriteName = ICON_SPRITE_NAME_OPENED;
                        break;
                    case HSPresenter.EState.ChoosingSlot:
                        backSprite.spriteName = BACK_SPRITE_NAME_NORM;
                        iconSprite.spriteName = ICON_SPRITE_NAME_CLOSED;
                        break;
                    // EditingSlot leaves the back sprite as the previous state set it.
                    case HSPresenter.EState.EditingSlot:
                        iconSprite.spriteName = ICON_SPRITE_NAME_CLOSED;
                        break;
                }
            }
        }

        void ChangeHouseEditHelpHintState()
        {
            editHint.SetActive(false);
            if(mPresenter.state == HSPresenter.EState.ChoosingSlot)
            {
                // While slots are being chosen, the help hint appears after 30 seconds.
                Singleton<Timer>.instance.AddDelayCall(ShowHouseEditHelpHint, 30f);
            }else
            {
                // Any other state cancels a pending hint.
                if(Singleton<Timer>.instance.HasCallback(ShowHouseEditHelpHint))
                {
                    Singleton<Timer>.instance.Remove(ShowHouseEditHelpHint);
                }
            }
        }

        void OnDestroy()
        {
            // Removing the callback keeps the timer from activating editHint after this button is
            // destroyed.
            if (Singleton<Timer>.instance.HasCallback(ShowHouseEditHelpHint))
            {
                Singleton<Timer>.instance.Remove(ShowHouseEditHelpHint);
            }
        }

        void ShowHouseEditHelpHint()
        {
            editHint.SetActive(true);
        }

        void ShowLockedMessage()
        {
            // The hint is created under hintRoot; ClearNotifications destroys it when it reports
            // back.
            PopUpHint hint = GameObjectUtils.AddChild<PopUpHint>(hintRoot, hintPrefab, true, false);
            // "%level%" in the localised text is replaced with the unlock level, for example 5.
            hint.ShowMessage(
                Singleton<FCLocalization>.instance.GetStr("ET_DECORATION_UNAVAILABLE").Replace("%level%", Settings.houseShopUnlockLevel.ToString()), ClearNotifications);
        }

        void CheckStoreAvailability()
        {
            EnableEditState(Singleton<User>.instance.playerData.playerHouse.isShopAvailable);
        }

        void EnableEditState(bool enable)
        {
            unlockedContainer.SetActive(enable);
            lockedContainer.SetActive(!enable);

            if (!enable)
            {
                // For an unlock level of 5 and a localised "Level", the label reads "5 level".
                var builder = new StringBuilder();
                builder.Append(Settings.houseShopUnlockLevel);
                builder.Append(" ");
                builder.Append(Singleton<FCLocalization>.instance.GetStr("ET_LEVEL").ToLower());
                lockLabel.text = builder.ToString();
            }
        }

        void ClearNotifications(PopUpHint hint)
        {
            Destroy(hint.gameObject);
        }
    }

    public class HSItems : PlayerItems
    {
        public HSItems() : base(null, null)
        { }

        /// <summary>
        /// Non-furniture never conflicts. Two furniture items conflict only when their slot values
        /// are equal.
        /// </summary>
        protected override bool HasConflicts(Item one, Item two)
        {
            Furniture furniture1 = one as Furniture;

            if (furniture1 == null)
            {
                return false;
            }

            Furniture furniture2 = two as Furniture;

            if (furniture2 == null)
            {
                return false;
            }

            return furniture1.slot == furniture2.slot;
        }
        
        /// <summary>
        /// Returns a new list of only the Furniture entries, in their original order.
        /// </summary>
        static System.Collections.Generic.IList<Item> ExtractFurniture(System.Collections.Generic.IList<Item> items)
        {
            var furnitureCollection = new System.Collections.Generic.List<Item>();
            foreach (Item item in items)
            {
                if (item is Furniture)
                {
                    furnitureCollection.Add(item);
                }
            }
            return furnitureCollection;
        }
    }
}
