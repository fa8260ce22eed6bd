/*
 * Shows one ShopSlotData in a shop slot. SetData stores the data and, unless told otherwise,
 * UpdateContent redraws the icon, selection, button, lock and marks from the data and its
 * presenter. The icon and the lock are set up once per slot object and reused when new data comes
 * in. Clicks go to the data's callbacks with this slot as argument, and the info button switches
 * between the open and close callbacks, tracked by mInfoOpened, so that DisableContent can close
 * an open info before it drops the data.
 */
using UnityEngine;

namespace Slots
{
    /// <summary>
    /// The view of a shop slot: the item's icon, its button, lock, selection mark and info button.
    /// Clicks go to the callbacks of its ShopSlotData.
    /// </summary>
    public class ShopSlotContent : BaseSlotContent, IShopSlotContent
    {
        public ShopSlotButton button;
        public ShopSlotLock slotLock;
        public GameObject selection;
        public GameObject ownMark;
        public GameObject closeButton;
        public Transform infoButton;
        public GameObject iconRoot;

        private ShopSlotData mData;
        private ItemIcon mIcon;
        /// <summary>
        /// True from the info open callback until the close callback or OnItemDialogClosed;
        /// OnInfoClick uses it to choose between opening and closing.
        /// </summary>
        private bool mInfoOpened;
        /// <summary>
        /// Keeps slotLock.Init to one call per slot object, however many times the data changes.
        /// </summary>
        private bool mLockInited;

        public Item item { get { return mData != null ? mData.item : null; } }

        public override void SetData(BaseSlotData data)
        {
            SetData(data, true);
        }

        /// <summary>
        /// updateContent false leaves the view as it is until UpdateContent or UpdateIcon.
        /// </summary>
        public void SetData(BaseSlotData data, bool updateContent)
        {
            // Data of another slot type leaves mData null, so UpdateContent and every click
            // handler do nothing for it.
            mData = data as ShopSlotData;
            // New data starts with the info closed; the close callback is not called here.
            mInfoOpened = false;
            // The object takes the data's name, for example the item id or a tag such as
            // "toShopButton"; null data keeps the current name.
            name = data != null ? data.GetDataName() : name;
            if (updateContent) UpdateContent();
        }

        public override void UpdateContent()
        {
            if (mData == null) return;
            UpdateIcon();
            UpdateSelection();
            if (button != null) button.UpdateView(mData);
            if (slotLock != null)
            {
                if (!mLockInited)
                {
                    slotLock.Init();
                    mLockInited = true;
                }
                // The labels are hidden first so that only the lock update chosen below shows its
                // own labels.
                slotLock.HideLockLabels();
                // Only cloth is sold by the shops of the street; the beauty shop's items have the level lock.
                if (mData.item.isCloth()) slotLock.UpdateBuyStateLock(mData);
                else slotLock.UpdateOrganShopLock(mData);
            }
            if (ownMark != null) ownMark.SetActive(mData.isOwn);
            // The close button appears only on the slot of a selected item, and only when the
            // presenter asks for it.
            if (closeButton != null) closeButton.SetActive(mData.presenter.GetNeedShowCloseButton() && mData.isSelected);
            if (infoButton != null) infoButton.gameObject.SetActive(mData.presenter.GetNeedShowSlotInfoButton());
        }

        public void UpdateSelection()
        {
            if (mData == null) return;
            mData.UpdateSelection();
            if (selection != null) selection.SetActive(mData.isSelected);
        }

        /// <summary>
        /// Shows the item's icon, made from the presenter's icon prefab on first use.
        /// </summary>
        public void UpdateIcon()
        {
            if (mData == null || mData.item == null) return;
            // The icon is created on first use and then reused. Without a prefab no icon is made,
            // and the next call tries again.
            if (mIcon == null)
            {
                ItemIcon prefab = mData.presenter.GetIconPrefab();
                if (prefab == null) return;
                // The icon goes under iconRoot when it is set, otherwise under the slot's own
                // GameObject.
                mIcon = (iconRoot != null ? iconRoot : gameObject).AddChild(prefab, true, false);
            }
            mIcon.SetData(mData.item);
            mIcon.transform.localScale = Vector3.one * mData.presenter.GetSlotIconScale();
        }

        public override void DisableContent()
        {
            // The info is closed while mData is still set, so the close callback still reaches the
            // data.
            if (mInfoOpened) OnInfoClose();
            mData = null;
        }

        public Transform GetInfoButtonTransform()
        {
            return infoButton != null ? infoButton : transform;
        }

        public void OnItemDialogClosed()
        {
            // The dialog was closed somewhere else, so only the flag is reset and no close
            // callback is called.
            mInfoOpened = false;
        }

        // Click handlers (NGUI sends the clicks of the parts here).
        public void OnClick()
        {
            if (mData != null && mData.OnSlotClick != null) mData.OnSlotClick(this);
        }

        public void OnButtonClick()
        {
            if (mData != null && mData.OnButtonClick != null) mData.OnButtonClick(this);
        }

        public void OnCloseClick()
        {
            if (mData != null && mData.OnCloseClick != null) mData.OnCloseClick(this);
        }

        public void OnInfoClick()
        {
            if (mInfoOpened) OnInfoClose();
            else OnInfoOpen();
        }

        private void OnInfoOpen()
        {
            mInfoOpened = true;
            if (mData != null && mData.OnInfoOpenClick != null) mData.OnInfoOpenClick(this);
        }

        private void OnInfoClose()
        {
            mInfoOpened = false;
            if (mData != null && mData.OnInfoCloseClick != null) mData.OnInfoCloseClick(this);
        }

        #region IShopSlotContent
        public Item GetItem() { return item; }

        public BaseSlotData GetData() { return mData; }

        public Transform GetButtonTransf() { return button != null ? button.transform : transform; }

        public bool IsSelected() { return mData != null && mData.isSelected; }

        /// <summary>
        /// Select and Deselect change only the selection mark; the next UpdateSelection sets it
        /// again from mData.isSelected.
        /// </summary>
        public void Select()
        {
            if (selection != null) selection.SetActive(true);
        }

        public void Deselect()
        {
            if (selection != null) selection.SetActive(false);
        }
        #endregion
    }
}
