/*
 * Fills an animated stats panel for the shop. After Init, UpdateData returns every shown row to a
 * shared pool and rebuilds the rows. It adds six fixed rows for the three skills, two profit rows
 * and energy. It then adds bonus rows for colour, style and set matches among the items being
 * tried on, or among the equipped items when nothing is tried on. When no bonus row is added, a
 * placeholder replaces the bonus grid. Open and Close only flip the Animator's Open flag.
 */
using System.Collections.Generic;
using botDrawerSystem;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ParametersWindow : MonoBehaviour
{
    /// <summary>
    /// Animator bool driven by Open and Close.
    /// </summary>
    private const string OPEN_PARAM = "Open";
    /// <summary>
    /// Number of base rows, matching cases 0 to 5 in ShowBaseSlotData.
    /// </summary>
    private const int PARAMS_COUNT = 6;
    /// <summary>
    /// Width cap handed to each base row's label.
    /// </summary>
    private const int BASE_TEXT_MAX_LENGTH = 122;

    private const string SKILL_ATTACK_ICON = "liter-K_phone";
    private const string SKILL_INTUITION_ICON = "liter-I_phone";
    private const string SKILL_CHARM_ICON = "liter-C_phone";
    private const string PROFIT_RATE_ICON = "heart-purple_phone";
    private const string PROFIT_ICON = "coin_silver_phone";
    private const string PROFIT_RATE_SAMPLE_SPRITE = "HeartLable";
    private const string PROFIT_SAMPLE_SPRITE = "BonusLable";
    private const string ENERGY_ICON = "MaxEnergy";
    private const string ENERGY_SAMPLE_SPRITE = "EnergyLable";

    public ParametersWindowSlot slotPrefab;
    public UIGrid baseStatsGrid;
    public UIGrid bonusStatsGrid;
    public GameObject emptyBonusSectionRoot;
    public Color bonusLabelColor;
    public Color bonusMinusLabelColor = Color.red;

    /// <summary>
    /// All set in Init; UpdateData, Open or Close before Init hit null fields.
    /// </summary>
    private Animator animator;
    /// <summary>
    /// Rows from both grids come from and go back to this one pool.
    /// </summary>
    private PrefabPool<ParametersWindowSlot> slotspool;
    private List<ParametersWindowSlot> baseStatsSlots;
    private List<ParametersWindowSlot> bonusStatsSlots;
    private Transform baseStatsTransf;
    private Transform bonusStatsGridTransf;

    private ShopPresenter mShopPresenter;

    public void Init(ShopPresenter shopPresenter)
    {
        mShopPresenter = shopPresenter;
        animator = GetComponent<Animator>();
        slotspool = new PrefabPool<ParametersWindowSlot>(slotPrefab);
        baseStatsSlots = new List<ParametersWindowSlot>();
        bonusStatsSlots = new List<ParametersWindowSlot>();
        baseStatsTransf = baseStatsGrid.transform;
        bonusStatsGridTransf = bonusStatsGrid.transform;
    }

    public void Open()
    {
        animator.SetBool(OPEN_PARAM, true);
    }

    public void Close()
    {
        animator.SetBool(OPEN_PARAM, false);
    }

    /// <summary>
    /// Releases pooled rows on destroy; the null check covers a window that was never initialised.
    /// </summary>
    void OnDestroy()
    {
        if (slotspool != null)
        {
            slotspool.Clear();
        }
    }

    public void UpdateData()
    {
        // Both lists are emptied first so rows never pile up across updates.
        clearSlots(baseStatsSlots);
        clearSlots(bonusStatsSlots);

        for (int i = 0; i < PARAMS_COUNT; i++)
        {
            ParametersWindowSlot slot = AddSlot(baseStatsTransf);
            baseStatsSlots.Add(slot);
            slot.name = i.ToString();
            ShowBaseSlotData(slot, i);
        }

        // Each Show call sits left of ||, so all three always run and add their rows. Putting
        // bonusExist first would skip later sections once one had found a bonus.
        bool bonusExist = ShowColors();
        bonusExist = ShowStyles() || bonusExist;
        bonusExist = ShowSets() || bonusExist;

        if (bonusExist)
        {
            // With bonuses the placeholder hides and the grid shows; without, the reverse.
            emptyBonusSectionRoot.SetActive(false);
            bonusStatsGrid.gameObject.SetActive(true);
            bonusStatsGrid.Reposition();
        }
        else
        {
            emptyBonusSectionRoot.SetActive(true);
            bonusStatsGrid.gameObject.SetActive(false);
        }

        baseStatsGrid.Reposition();
        bonusStatsGrid.Reposition();
    }

    /// <summary>
    /// Takes a row from the pool, activates it, reparents it under the given grid and resets its
    /// transform.
    /// </summary>
    private ParametersWindowSlot AddSlot(Transform slotContainerTransf)
    {
        ParametersWindowSlot slot = slotspool.GetObject();
        slot.gameObject.SetActive(true);
        slot.transform.parent = slotContainerTransf;
        slot.transform.Reset();
        return slot;
    }

    /// <summary>
    /// Deactivates each row before pooling it, then empties the list.
    /// </summary>
    private void clearSlots(List<ParametersWindowSlot> slots)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].gameObject.SetActive(false);
            slotspool.ReturnObject(slots[i]);
        }
        slots.Clear();
    }

    private void ShowBaseSlotData(ParametersWindowSlot slot, int index)
    {
        string iconName = string.Empty;
        string baseText = string.Empty;
        string bonusText = string.Empty;
        Color bonusTextColor = bonusLabelColor;

        switch (index)
        {
            case 0:
                iconName = SKILL_ATTACK_ICON;
                // The skill total is basic plus the skills-added value; tried-on changes go into
                // the bonus text set after the switch.
                baseText = (mShopPresenter.player.basicK + mShopPresenter.player.skillsAddK).ToString();
                break;
            case 1:
                iconName = SKILL_INTUITION_ICON;
                baseText = (mShopPresenter.player.basicI + mShopPresenter.player.skillsAddI).ToString();
                break;
            case 2:
                iconName = SKILL_CHARM_ICON;
                baseText = (mShopPresenter.player.basicC + mShopPresenter.player.skillsAddC).ToString();
                break;
            case 3:
            case 4:
                // Rows 3 and 4 share text and differ only in icon. A nonzero tried-on profit bonus
                // fills the localized ET_PROFIT_BONUS string with a signed percentage: 15 gives
                // +15%, -5 gives -5%.
                if (Singleton<User>.instance.tryedItems.tryedProfitBonus != 0)
                {
                    if (index == 3)
                    {
                        iconName = PROFIT_RATE_ICON;
                    }
                    else
                    {
                        iconName = PROFIT_ICON;
                    }
                    System.Text.StringBuilder message = new System.Text.StringBuilder(Singleton<FCLocalization>.instance.GetStr("ET_PROFIT_BONUS"));
                    string profit = (Singleton<User>.instance.tryedItems.tryedProfitBonus > 0 ? "+" : string.Empty) + Singleton<User>.instance.tryedItems.tryedProfitBonus + "%";
                    message.Replace("#PROFIT", profit);
                    baseText = message.ToString();
                }
                else
                {
                    // With no tried-on profit bonus the rows show no text; a profitBonus other
                    // than 100 picks the real icons, and exactly 100 picks the sample sprites.
                    if (Singleton<User>.instance.profitBonus - 100 != 0)
                    {
                        if (index == 3)
                        {
                            iconName = PROFIT_RATE_ICON;
                        }
                        else
                        {
                            iconName = PROFIT_ICON;
                        }
                    }
                    else
                    {
                        if (index == 3)
                        {
                            iconName = PROFIT_RATE_SAMPLE_SPRITE;
                        }
                        else
                        {
                            iconName = PROFIT_SAMPLE_SPRITE;
                        }
                    }
                }
                break;
            case 5:
                // Nonzero tried energy shows as signed text, such as +5 or -3; otherwise only the
                // sample sprite shows, with no text.
                if (Singleton<User>.instance.tryedItems.tryedEnergy != 0)
                {
                    iconName = ENERGY_ICON;
                    baseText = (Singleton<User>.instance.tryedItems.tryedEnergy > 0 ? "+" : string.Empty) + Singleton<User>.instance.tryedItems.tryedEnergy.ToString();
                }
                else
                {
                    iconName = ENERGY_SAMPLE_SPRITE;
                }
                break;
        }

        // Skill rows add the tried skill change: positive values read +N in bonusLabelColor, while
        // zero or negative values print as-is in bonusMinusLabelColor.
        if (index < 3)
        {
            if (Singleton<User>.instance.tryedItems.tryedSkills[index] > 0)
            {
                bonusText = "+" + Singleton<User>.instance.tryedItems.tryedSkills[index].ToString();
            }
            else
            {
                bonusTextColor = bonusMinusLabelColor;
                bonusText = Singleton<User>.instance.tryedItems.tryedSkills[index].ToString();
            }
        }

        slot.Show(iconName, true, baseText, bonusText, bonusTextColor, false, BASE_TEXT_MAX_LENGTH);
    }

    /// <summary>
    /// Adds a row for each colour id whose item count is above one, reading x3 followed by the
    /// colour name. The count comes from tried items when any are tried on, else from the equipped
    /// outfit. Returns whether any row was added.
    /// </summary>
    private bool ShowColors()
    {
        bool bonusExist = false;
        int[] colorIds = Shop.Instance.GetColorIds();
        for (int i = 0; i < colorIds.Length; i++)
        {
            int count;
            if (Singleton<User>.instance.tryedItems.tryedItemsIds.Length == 0)
            {
                count = Singleton<User>.instance.getColorBuffCount(colorIds[i]);
            }
            else
            {
                count = Singleton<User>.instance.getTryedColorBuffCount(colorIds[i]);
            }
            if (count > 1)
            {
                ParametersWindowSlot slot = AddSlot(bonusStatsGridTransf);
                bonusStatsSlots.Add(slot);
                Shop.param_t colorData = Shop.Instance.GetColorById(colorIds[i]);
                slot.Show(colorData.icon, false, "x" + count + " " + colorData.name, string.Empty);
                bonusExist = true;
            }
        }
        return bonusExist;
    }

    /// <summary>
    /// Counts each style id across worn items, once per style an item lists; ids for which
    /// GetClothById returns null are skipped.
    /// </summary>
    private bool ShowStyles()
    {
        Dictionary<int, int> styleCounterByIds = new Dictionary<int, int>();
        bool bonusExist = false;
        bool noBonus = false;
        int[] wearingIds;
        if (Singleton<User>.instance.tryedItems.tryedItemsIds.Length == 0)
        {
            wearingIds = mShopPresenter.player.equipedItemsIds;
            noBonus = Singleton<User>.instance.isStyleBuffEmpty();
        }
        else
        {
            wearingIds = Singleton<User>.instance.tryedItems.tryedItemsIds;
            noBonus = Singleton<User>.instance.isTryedStyleBuffEmpty();
        }

        for (int i = 0; i < wearingIds.Length; i++)
        {
            var item = Shop.Instance.GetClothById(wearingIds[i]);
            if (item != null)
            {
                for (int j = 0; j < item.styleIds.Length; j++)
                {
                    if (styleCounterByIds.ContainsKey(item.styleIds[j]))
                    {
                        styleCounterByIds[item.styleIds[j]] += 1;
                    }
                    else
                    {
                        styleCounterByIds.Add(item.styleIds[j], 1);
                    }
                }
            }
        }
        // When the user reports no style buff, every counted style is listed crossed out, even one
        // with a count of one.
        if (noBonus)
        {
            foreach (KeyValuePair<int, int> pair in styleCounterByIds)
            {
                bonusExist = true;
                AddStyleSlot(pair.Key, pair.Value, noBonus);
            }
        }
        else
        {
            // Otherwise only the most common style is shown, uncrossed, and only if it appears at
            // least twice; {A:3, B:1} gives one row, x3 A. On a tie, the strict < keeps whichever
            // pair the dictionary enumerates first.
            int bonusId = 0;
            int max = 0;
            foreach (KeyValuePair<int, int> pair in styleCounterByIds)
            {
                if (max < pair.Value)
                {
                    bonusId = pair.Key;
                    max = pair.Value;
                }
            }

            if (max > 1)
            {
                bonusExist = true;
                AddStyleSlot(bonusId, max, noBonus);
            }

        }
        return bonusExist;
    }

    /// <summary>
    /// Adds a bonus row for one style with a tk2d icon and an x-count label; noBonus decides
    /// whether the cross shows.
    /// </summary>
    private void AddStyleSlot(int styleID, int bonusValue, bool noBonus)
    {
        ParametersWindowSlot slot = AddSlot(bonusStatsGridTransf);
        bonusStatsSlots.Add(slot);
        Shop.param_t styleData = Shop.Instance.GetStyleById(styleID);
        slot.Show(styleData.icon, false, "x" + bonusValue + " " + styleData.name, string.Empty, noBonus);
    }

    /// <summary>
    /// Counts items per set id, ignoring set id 0 and unknown items, and adds a row for every set
    /// with at least two pieces worn.
    /// </summary>
    private bool ShowSets()
    {
        bool bonusExist = false;
        int[] genderPartsIds;
        if (Singleton<User>.instance.tryedItems.tryedItemsIds.Length == 0)
        {
            genderPartsIds = mShopPresenter.player.equipedItemsIds;
        }
        else
        {
            genderPartsIds = Singleton<User>.instance.tryedItems.tryedItemsIds;
        }

        Dictionary<int, int> setCounterByIds = new Dictionary<int, int>();

        for (int i = 0; i < genderPartsIds.Length; i++)
        {
            var item = Shop.Instance.GetClothById(genderPartsIds[i]);
            if (item != null && item.setId != 0)
            {
                if (setCounterByIds.ContainsKey(item.setId))
                {
                    setCounterByIds[item.setId] += 1;
                }
                else
                {
                    setCounterByIds[item.setId] = 1;
                }
            }
        }
        foreach (KeyValuePair<int, int> pair in setCounterByIds)
        {
            if (pair.Value > 1)
            {
                bonusExist = true;
                ParametersWindowSlot slot = AddSlot(bonusStatsGridTransf);
                bonusStatsSlots.Add(slot);
                Shop.param_t setData = Shop.Instance.GetSetById(pair.Key);
                slot.Show(setData.icon, false, "x" + pair.Value + " " + setData.name, string.Empty);
            }
        }
        return bonusExist;
    }
}
