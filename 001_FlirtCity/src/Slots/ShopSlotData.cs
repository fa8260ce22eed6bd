using System;

namespace Slots
{
    /// <summary>
    /// Data of one shop slot: the item, the presenter's state and the item's standing for the player
    /// (own, selected, locked). The container sets the click callbacks; the slot content calls them.
    /// </summary>
    public class ShopSlotData : BaseSlotData
    {
        public Action<IShopSlotContent> OnSlotClick;
        public Action<IShopSlotContent> OnButtonClick;
        public Action<IShopSlotContent> OnCloseClick;
        public Action<ShopSlotContent> OnInfoOpenClick;
        public Action<ShopSlotContent> OnInfoCloseClick;

        public IShopPresenter presenter { get; private set; }
        public Item item { get; private set; }
        /// <summary>A tag for special slots (e.g. "toShopButton"); empty for an item.</summary>
        public string tag { get; private set; }
        public bool isSelected { get; private set; }

        public ShopSlotData(IShopPresenter presenter, Item item, string tag)
        {
            this.presenter = presenter;
            this.item = item;
            this.tag = tag ?? string.Empty;
            UpdateSelection();
        }

        public ShopPresenter.EState state { get { return presenter.GetState(); } }

        public bool isOwn { get { return presenter.IsOwn(item); } }

        /// <summary>
        /// Reads again whether the item is on the character.
        /// </summary>
        public void UpdateSelection()
        {
            isSelected = presenter != null && item != null && presenter.IsOn(item);
        }

        /// <summary>
        /// The player's level is below the item's.
        /// </summary>
        public bool IsLocked()
        {
            return item.level > Singleton<User>.instance.playerData.level;
        }

        /// <summary>
        /// The shop that sells the item is open for the player.
        /// </summary>
        public bool IsUnlockedInShop()
        {
            int shopId = item.GetShopId();
            if (shopId < 0 || shopId >= Settings.shopsOpenLevels.Length) return true;
#pragma warning disable 618
            return Singleton<User>.instance.IsShopOpened(shopId);
#pragma warning restore 618
        }

        public override string GetDataName()
        {
            return string.IsNullOrEmpty(tag) ? item.id.ToString() : tag;
        }
    }
}
