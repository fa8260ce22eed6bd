/*
 * Shows one kind of consumable (buffs, energetics, super actions or raw items) in a scrollable
 * grid, for either the shop or the storage. onStartInit turns the inspector field type into a
 * properties object. That object supplies the item type used to fetch and filter items, the labels
 * and button action the base container asks for, and whether the grid shrinks in storage.
 * getAllItems returns an empty list until onStartInit has run. After init and after each update
 * the grid is laid out again and scrolled back to the top.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class BuffSlotTypeContainer : BaseBuffSlotContainer
{
    /// <summary>
    /// CreateProperties picks a properties class from this value; each value maps to one
    /// Item.E_ItemType, e.g. Energetic to EIT_ENERGETICS.
    /// </summary>
    public enum E_StorageWindowItemType
    {
        Buff = 0,
        Energetic = 1,
        SuperAction = 2,
        Raw = 3
    }

    public UIGrid slotGrid;

    public E_StorageWindowItemType type;

    public bool needShowSilverPrice;

    public UIScrollBar scrollbar;

    /// <summary>
    /// Set by onStartInit and null before that, which is how isInitialized tells whether init has
    /// run.
    /// </summary>
    WindowItemTypeProperties mProperties;

    
    /// <summary>
    /// This and the next two overrides read mProperties directly, so they rely on onStartInit
    /// having run first.
    /// </summary>
    public override string storageButtonLabelKey
    {
        get
        {
            return mProperties.storageButtonLabelKey;
        }
    }

    public override Action storageButtonAction
    {
        get
        {
            return mProperties.StorageButtonAction;
        }
    }

    public override string emptyTabLabel
    {
        get
        {
            return mProperties.emptyTabLabel;
        }
    }

    bool isInitialized
    {
        get {
            return mProperties != null;
        }
    }

    public override void OnActivate()
    {
        base.OnActivate();
        slotGrid.gameObject.SetActive(true);
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        slotGrid.gameObject.SetActive(false);
    }

    protected override void onStartInit() {
        // canOpenShow is passed on only for Raw, where it decides whether the storage button gets
        // a label and a target.
        mProperties = CreateProperties(type, canOpenShow);

        // Only Buff and Energetic ask to shrink, and only when the container cannot buy; the cell
        // height then drops by 50 units, e.g. 200 to 150.
        if (mProperties.shrinkGridInStorage && !canBuy)
            slotGrid.cellHeight -= 50f;
    }

    protected override void onFinishInit() {
        // Lays out the slots built during init and resets the optional scrollbar to 0 so the list
        // starts at the top.
        slotGrid.Reposition();
        if (scrollbar != null)
            scrollbar.value = 0f;
    }

    protected override void onFinishUpdate() {
        // Same relayout as after init, so refreshed slots do not keep an old layout or scroll
        // offset.
        slotGrid.Reposition();
        if (scrollbar != null)
            scrollbar.value = 0f;
    }

    public Item.E_ItemType GetItemType()
    {
        return mProperties.itemType;
    }

    protected override List<Item> getAllItems(bool isShop)
    {
        // Before init there is no item type to ask for, so an empty list is returned and no slots
        // get built.
        if (!isInitialized)
            return new List<Item>();

        var consumables = BuffItemGetter.getAllItems(isShop, GetItemType());

        // Copies the consumables one by one into a fresh List<Item>, the list type the base class
        // works with.
        List<Item> items = new List<Item>();
        for (int i = 0; i < consumables.Count; i++)
            items.Add(consumables[i]);

        return items;
    }
    
    protected override bool isNeedShow(Item inData)
    {
        var item = inData as Consumable;
        // Anything that is not a Consumable is never shown.
        if(item == null)
            return false;
        
        // When canBuy is false, every consumable is shown except on the SuperAction tab, which
        // still checks the type; e.g. a Buff tab that cannot buy skips IsFit, while a Buff tab
        // that can buy keeps only items that fit EIT_BUFFS.
        if(type != E_StorageWindowItemType.SuperAction && !canBuy)
            return true;
        
        return item.IsFit(GetItemType());
    }

    static WindowItemTypeProperties CreateProperties(E_StorageWindowItemType itemType, bool canOpenShow)
    {
        switch (itemType)
        {
            case E_StorageWindowItemType.Buff:
                return new BuffProperties();

            case E_StorageWindowItemType.Energetic:
                return new EnergeticProperties();

            case E_StorageWindowItemType.SuperAction:
                return new SuperActionProperties();

            case E_StorageWindowItemType.Raw:
                return new RawProperties(canOpenShow);

            // Reached only for a value outside the four enum members, e.g. one cast from an int.
            default:
                throw new Exception("[BuffSlotTypeContainer] unknown item type");
        }
    }


    #region Properties

    /// <summary>
    /// Per-type settings; the base defaults give the shop label key and the empty-storage label,
    /// and keep the grid size.
    /// </summary>
    abstract class WindowItemTypeProperties
    {
        public abstract Item.E_ItemType itemType { get; }

        public virtual string storageButtonLabelKey {
            get { return "ET_TO_SHOP"; }
        }

        public virtual string emptyTabLabel {
            get { return "ET_EMPTY_STORAGE"; }
        }

        public virtual bool shrinkGridInStorage {
            get { return false; }
        }

        protected abstract string actionShortcut {
            get;
        }

        /// <summary>
        /// Exposed as the storage button Action; with a null or empty shortcut it does nothing, as
        /// for Raw when the show cannot be opened.
        /// </summary>
        public void StorageButtonAction()
        {
            if (!string.IsNullOrEmpty(actionShortcut))
                Singleton<SceneTeleporter>.instance.GoByShortcut(actionShortcut);
        }
    }

    class BuffProperties : WindowItemTypeProperties
    {
        public override Item.E_ItemType itemType {
            get { return Item.E_ItemType.EIT_BUFFS; }
        }

        public override bool shrinkGridInStorage
        {
            get { return true; }
        }

        protected override string actionShortcut
        {
            get { return "buffShop/stats"; }
        }
    }

    class EnergeticProperties : WindowItemTypeProperties
    {
        public override Item.E_ItemType itemType {
            get { return Item.E_ItemType.EIT_ENERGETICS; }
        }

        public override bool shrinkGridInStorage {
            get { return true; }
        }

        protected override string actionShortcut
        {
            get { return "buffShop/energy"; }
        }
    }

    class SuperActionProperties : WindowItemTypeProperties
    {
        public override Item.E_ItemType itemType {
            get { return Item.E_ItemType.EIT_SUPER_ACTIONS; }
        }

        protected override string actionShortcut
        {
            get { return "buffShop/show_boosters"; }
        }
    }

    class RawProperties : WindowItemTypeProperties
    {
        /// <summary>
        /// Captured at creation, so it reflects canOpenShow as it was when onStartInit ran.
        /// </summary>
        readonly bool mCanOpenShow;

        public RawProperties (bool canOpenShow)
        {
            mCanOpenShow = canOpenShow;
        }

        public override string storageButtonLabelKey {
            // A null label key together with the null shortcut below leaves the Raw storage button
            // with no text and no target when canOpenShow is false.
            get { return mCanOpenShow ? "ET_TO_THE_SHOW" : null; }
        }

        public override string emptyTabLabel {
            get {  return "ET_EMPTY_RAW_STORAGE"; }
        }

        public override Item.E_ItemType itemType {
            get { return Item.E_ItemType.EIT_RAW; }
        }

        protected override string actionShortcut
        {
            get { return mCanOpenShow ? "ShowTypeSelect" : null; }
        }
    }

    #endregion
}
