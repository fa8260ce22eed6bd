/*
 * Checks the shop slot container from the presenter's side. The stub presenter orders items by id,
 * marks odd ids as owned and id 3 as on, and records slot clicks. Build wires a panel, a scroll
 * view, a one-grid container and slot prefabs around a ShopSlotContainer, then hands it the stub
 * through Init. One test shows items out of order and expects sorted slot data, one content per
 * item under the grid, and clicks routed back to the stub. The other runs in TryOn state and
 * expects an extra toShopButton entry after the items.
 */
using System.Collections.Generic;
using Slots;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
    /// <summary>A shop presenter as the slot container sees it: orders items by id, owns odd ids.</summary>
    class TestShopPresenter : IShopPresenter
    {
        /// <summary>
        /// Build sets this to the grid container, and the tests then look up slot objects under it.
        /// </summary>
        public SlotsContainer container;
        /// <summary>
        /// Defaults to Buy. The TryOn test sets it in its initializer to get the extra button
        /// entry.
        /// </summary>
        public ShopPresenter.EState state = ShopPresenter.EState.Buy;
        public readonly List<Item> clicked = new List<Item>();
        public readonly List<Item> buttonClicked = new List<Item>();

        public SlotsContainer GetSlotContainer() { return container; }
        /// <summary>
        /// The null returns mean these tests run without a separator controller or an icon prefab.
        /// </summary>
        public ScrollSeparatorController GetSeparatorController() { return null; }
        public ShopPresenter.EState GetState() { return state; }
        public bool GetNeedShowCloseButton() { return false; }
        public bool GetNeedShowSlotInfoButton() { return true; }
        public ItemIcon GetIconPrefab() { return null; }
        public int GetTabIndex() { return 0; }
        public int GetShopId() { return 0; }
        public void OnSlotClick(IShopSlotContent slot) { clicked.Add(slot.GetItem()); }
        public void OnSlotButtonClick(IShopSlotContent slot) { buttonClicked.Add(slot.GetItem()); }
        public void OnSlotCloseClick(IShopSlotContent slot) { }
        public bool IsOn(Item item) { return item.id == 3; }
        public bool IsOwn(Item item) { return item.id % 2 == 1; }
        public bool IsEquped(Item item) { return IsOn(item); }
        public bool IsDisplayed(Item item) { return true; }
        public float GetSlotIconScale() { return 1f; }
        /// <summary>
        /// Ascending by id, so the input 3, 1, 2 becomes 1, 2, 3 in the slot data.
        /// </summary>
        public int CompareItems(Item a, Item b) { return a.id.CompareTo(b.id); }
        public void UnlockItem(Transform button, Item item) { }
    }

    [Collection("Engine")]
    public class ShopSlotsTests
    {
        /// <summary>
        /// The tree is root, then panel (UIPanel and UIScrollView), then grid
        /// (OneGridSlotsContainer and UIGrid). The slot, content and bank objects stay outside it.
        /// presenter.container is set before Init, so GetSlotContainer already returns the grid by
        /// then.
        /// </summary>
        static ShopSlotContainer Build(TestShopPresenter presenter)
        {
            GameObject root = new GameObject("shop");
            GameObject panelGo = new GameObject("panel");
            panelGo.transform.parent = root.transform;
            UIPanel panel = panelGo.AddComponent<UIPanel>();
            UIScrollView scroll = panelGo.AddComponent<UIScrollView>();
            GameObject gridGo = new GameObject("grid");
            gridGo.transform.parent = panelGo.transform;
            OneGridSlotsContainer container = gridGo.AddComponent<OneGridSlotsContainer>();
            container.grid = gridGo.AddComponent<UIGrid>();
            presenter.container = container;
            GameObject slot = new GameObject("slot");
            slot.AddComponent<UIWidget>();
            ShopSlotContainer shop = root.AddComponent<ShopSlotContainer>();
            shop.slotPrefab = slot.AddComponent<BaseNGUISlot>();
            shop.slotContentPrefab = new GameObject("content").AddComponent<ShopSlotContent>();
            shop.contentBank = new GameObject("bank");
            // Ten visible rows of one slot each, more than the three items these tests show.
            shop.visibleRowsCount = 10;
            shop.slotsInRow = 1;
            shop.mPanel = panel;
            shop.mScroll = scroll;
            // The scroll view goes into both mScroll and the ScrollView property.
            shop.ScrollView = scroll;
            shop.Init(presenter);
            return shop;
        }

        static Item NewItem(int id)
        {
            Item item = new Item();
            item.id = id;
            return item;
        }

        [Fact]
        public void ItemsBecomeSortedSlotsWhoseClicksReachThePresenter()
        {
            EngineLoop.Reset();
            var presenter = new TestShopPresenter();
            ShopSlotContainer shop = Build(presenter);
            shop.ShowItems(new List<Item> { NewItem(3), NewItem(1), NewItem(2) });

            IList<BaseSlotData> data = shop.GetAllData();
            Assert.Equal(3, data.Count);
            // Each entry is cast to ShopSlotData to read its item. The order 1, 2, 3 comes from
            // CompareItems, not from the input order.
            Assert.Equal(new[] { 1, 2, 3 }, new[] { ((ShopSlotData)data[0]).item.id, ((ShopSlotData)data[1]).item.id, ((ShopSlotData)data[2]).item.id });

            ShopSlotContent[] contents = presenter.container.GetComponentsInChildren<ShopSlotContent>();
            Assert.Equal(3, contents.Length);
            // Grid child 1 holds the second sorted slot, so its content carries item 2.
            ShopSlotContent second = presenter.container.transform.GetChild(1).GetComponentInChildren<ShopSlotContent>();
            Assert.Equal(2, second.item.id);
            // Both handlers are called directly. The stub records the slot's item in two separate
            // lists, so each assertion checks one route.
            second.OnClick();
            second.OnButtonClick();
            Assert.Equal(2, presenter.clicked[0].id);
            Assert.Equal(2, presenter.buttonClicked[0].id);
        }

        [Fact]
        public void TryOnAddsTheToShopButtonLast()
        {
            EngineLoop.Reset();
            var presenter = new TestShopPresenter { state = ShopPresenter.EState.TryOn };
            ShopSlotContainer shop = Build(presenter);
            // Two items plus the button make three entries, with the button at index 2 after the
            // sorted items.
            shop.ShowItems(new List<Item> { NewItem(2), NewItem(1) });
            IList<BaseSlotData> data = shop.GetAllData();
            Assert.Equal(3, data.Count);
            Assert.Equal("toShopButton", data[2].GetDataName());
        }
    }
}
