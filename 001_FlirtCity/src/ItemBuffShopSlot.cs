/*
 * Builds a shop card for one consumable: labels, an owned-count badge, the choice between buy, use
 * and big buy buttons, the price text and coin icon, colour-themed backgrounds, and a grid of stat
 * icons. SetData and setColor both store state and call UpdateData, which rebuilds everything from
 * the consumable, so it can be called again after the owned count or the player level changes.
 * Button visibility is settled first, because the price code writes to the small or the big price
 * label depending on whether the small buy button is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBuffShopSlot : MonoBehaviour
{
    /// <summary>
    /// Target icon height in pixels; each icon's width is scaled from its atlas sprite's aspect
    /// ratio.
    /// </summary>
    private const int DEF_ICON_SIZE = 28;

    private Consumable consumable;
    public UISprite icon;
    public UILabel nameLabel;
    public UILabel ammoLabel;
    public GameObject ammoBack;
    public UILabel descriptionLabel;

    public UILabel priceLabel;
    public UILabel priceLabelBig;
    public UISprite priceIcon;
    public UISprite priceIconBig;

    public GameObject useButton;
    public GameObject buyButton;
    public GameObject buyBigButton;
    public UISprite slotBack;
    public UISprite iconBack;

    public GameObject statPrefab;
    public GameObject statSection;
    public GameObject statSectionBig;

    public UISprite statSectionBack;
    public UISprite statSectionBigBack;

    /// <summary>
    /// Icon names indexed by stat position in consumable.stats; index 5 also serves the duration
    /// entry.
    /// </summary>
    private string[] statIcons =
    {"liter-K_phone", "liter-I_phone", "liter-C_phone", "icon_lightning", "heart-red_phone", "icon_clock"};

    public UILabel buttonBuyBigLanguage;
    public UILabel buttonBuyLanguage;
    public UILabel buttonApplyLanguage;

    private string statBlueBack = "window_2_blue_phone";
    private string statGoldBack = "dip_yell_2_phone";

    /// <summary>
    /// Colour key that replaces %color% in the three sprite name templates below.
    /// </summary>
    string color = string.Empty;

    string backSpriteName = "wind_blue+%color%_phone";
    string backGoldSpriteName = "wind_gold+%color%_phone";
    string iconBackSpriteName = "button_round_%color%_phone";

    Color blueTextColor = new Color(150f / 255f, 220f / 255f, 1);
    Color brownTextColor = new Color(102f / 255f, 43f / 255f, 0);

    public void SetData(Consumable consumable, string color)
    {
        this.color = color;
        this.consumable = consumable;
        UpdateData();
    }

    public void UpdateData()
    {
        nameLabel.text = consumable.label;
        descriptionLabel.text = consumable.description;

        int consAmmo = Singleton<User>.instance.GetStorageItemAmmoByItem(consumable);

        if (consAmmo != 0)
        {
            ammoLabel.gameObject.SetActive(true);
            ammoBack.SetActive(true);

            ammoLabel.text = "x" + consAmmo;
            // Owned super actions still show only the big buy button and no use button; other
            // owned items get use plus small buy.
            if (consumable.type == Item.E_ItemType.EIT_SUPER_ACTIONS)
            {
                useButton.SetActive(false);
                buyButton.SetActive(false);
                buyBigButton.SetActive(true);
            }
            else
            {
                useButton.SetActive(true);
                buyButton.SetActive(true);
                buyBigButton.SetActive(false);
            }
        }
        else
        {
            // Nothing owned: only the big buy button shows.
            ammoLabel.gameObject.SetActive(false);
            ammoBack.SetActive(false);
            useButton.SetActive(false);
            buyButton.SetActive(false);
            buyBigButton.SetActive(true);
        }

        // The silver price of a super action is scaled by the player level, so 50 at level 4 shows
        // 200.
        if (consumable.silverPrice > 0)
        {
            if (consumable.type == Item.E_ItemType.EIT_SUPER_ACTIONS)
            {
                if (buyButton.activeSelf)
                {
                    priceLabel.text = string.Empty + consumable.silverPrice*Singleton<User>.instance.playerData.level;
                }
                else
                {
                    priceLabelBig.text = string.Empty + consumable.silverPrice*Singleton<User>.instance.playerData.level;
                }
            }
            else if (buyButton.activeSelf)
            {
                priceLabel.text = string.Empty + consumable.silverPrice;
            }
            else
            {
                priceLabelBig.text = string.Empty + consumable.silverPrice;
            }
            if (buyButton.activeSelf)
            {
                priceIcon.spriteName = "coin_silver_phone";
            }
            else
            {
                priceIconBig.spriteName = "coin_silver_phone";
            }
            
        }
        // A golden item overwrites any silver price text and icon set above with its gold price.
        if (consumable.isGolden())
        {
            if (buyButton.activeSelf)
            {
                priceLabel.text = string.Empty + consumable.goldPrice;
                priceIcon.spriteName = "coin_gold_phone";
            }
            else
            {
                priceLabelBig.text = string.Empty + consumable.goldPrice;
                priceIconBig.spriteName = "coin_gold_phone";
            }
        }

        // Golden items get gold backgrounds and brown description text, other items blue ones.
        // Example: color "pink" turns the template into wind_gold+pink_phone.
        if (consumable.isGolden())
        {
            statSectionBack.spriteName = statGoldBack;
            statSectionBigBack.spriteName = statGoldBack;
            slotBack.spriteName = backGoldSpriteName.Replace("%color%", color);
            descriptionLabel.color = brownTextColor;
        }
        else
        {
            statSectionBack.spriteName = statBlueBack;
            statSectionBigBack.spriteName = statBlueBack;
            slotBack.spriteName = backSpriteName.Replace("%color%", color);
            descriptionLabel.color = blueTextColor;
        }
        iconBack.spriteName = iconBackSpriteName.Replace("%color%", color);

        // More than three stats, or exactly three plus a duration, need the two-row section.
        // Example: 2 stats with a duration fit the small section, while 3 stats with a duration
        // make 4 entries and switch to the big one.
        int statsCount = consumable.GetStatsCount();
        if (statsCount > 3 || (statsCount == 3 && consumable.duration > 0))
        {
            statSection.SetActive(false);
            statSectionBig.SetActive(true);
            GameObject statGrid1 = Settings.FindChildInObject(statSectionBig, "StatGrid1");
            GameObject statGrid2 = Settings.FindChildInObject(statSectionBig, "StatGrid2");
            clearslots(statGrid1);
            clearslots(statGrid2);

            // stpos counts the empty or "0" stat entries skipped so far, so the i-th shown stat is
            // stats[i + stpos] and uses that icon index. Example: stats {"5", "0", "3"} with two
            // counted stats shows entries 0 and 2, with icons 0 and 2.
            int stpos = 0;
            for (int i = 0; i < statsCount; i++) //6 is a maximum
            {
                // Stats 0 to 2 fill the first row and later ones the second.
                GameObject statSlot = NGUITools.AddChild(i >= 3 ? statGrid2 : statGrid1, statPrefab);
                statSlot.name = string.Empty + i;

                UISprite iconSprite = Settings.FindChildInObject(statSlot, "Icon").GetComponent<UISprite>();
                UILabel ammo = Settings.FindChildInObject(statSlot, "Ammo").GetComponent<UILabel>();

                while ((consumable.stats[i + stpos] == string.Empty || consumable.stats[i + stpos] == "0")
                       && i + stpos < consumable.stats.Length)
                {
                    stpos++;
                }

                setImage(iconSprite, statIcons[i + stpos]);

                // Values get a leading plus unless they already start with a minus.
                ammo.text = (consumable.stats[i + stpos][0] != '-' ? "+" : string.Empty) + consumable.stats[i + stpos];
            }
            // The duration entry is named "6" and uses the last icon and an hour suffix; in this
            // section it follows three or more stats, so it lands in the second row.
            if (consumable.duration > 0)
            {
                GameObject statSlot = NGUITools.AddChild(statsCount < 3 ? statGrid1 : statGrid2, statPrefab);
                statSlot.name = "6";

                UISprite iconSprite = Settings.FindChildInObject(statSlot, "Icon").GetComponent<UISprite>();
                UILabel ammo = Settings.FindChildInObject(statSlot, "Ammo").GetComponent<UILabel>();

                setImage(iconSprite, statIcons[5]);

                ammo.text = string.Empty + consumable.duration + Singleton<FCLocalization>.instance.GetStr("ET_HOUR_SHORT");
            }

            UIGridWithPivot grid1 = statGrid1.GetComponent<UIGridWithPivot>();
            UIGridWithPivot grid2 = statGrid2.GetComponent<UIGridWithPivot>();

            // Both grids are laid out only after all children were added.
            grid1.Reposition();
            grid2.repositionNow = true;
            grid2.Reposition();
        }
        else
        {
            // Same filling as the big section, but every entry goes into one row.
            statSection.SetActive(true);
            statSectionBig.SetActive(false);
            GameObject statGrid1 = Settings.FindChildInObject(statSection, "StatGrid1");
            clearslots(statGrid1);

            int stpos = 0;
            for (int i = 0; i < statsCount; i++) //6 is a maximum
            {
                GameObject statSlot = NGUITools.AddChild(statGrid1, statPrefab);
                statSlot.name = string.Empty + i;

                UISprite iconSprite = Settings.FindChildInObject(statSlot, "Icon").GetComponent<UISprite>();
                UILabel ammo = Settings.FindChildInObject(statSlot, "Ammo").GetComponent<UILabel>();

                while ((consumable.stats[i + stpos] == string.Empty || consumable.stats[i + stpos] == "0")
                       && i + stpos < consumable.stats.Length)
                {
                    stpos++;
                }

                setImage(iconSprite, statIcons[i + stpos]);

                ammo.text = (consumable.stats[i + stpos][0] != '-' ? "+" : string.Empty) + consumable.stats[i + stpos];
            }
            if (consumable.duration > 0)
            {
                GameObject statSlot = NGUITools.AddChild(statGrid1, statPrefab);
                statSlot.name = "6";

                UISprite iconSprite = Settings.FindChildInObject(statSlot, "Icon").GetComponent<UISprite>();
                UILabel ammo = Settings.FindChildInObject(statSlot, "Ammo").GetComponent<UILabel>();

                setImage(iconSprite, statIcons[5]);

                ammo.text = string.Empty + consumable.duration + Singleton<FCLocalization>.instance.GetStr("ET_HOUR_SHORT");
            }
            UIGridWithPivot grid1 = statGrid1.GetComponent<UIGridWithPivot>();

            grid1.Reposition();
        }
        buttonBuyBigLanguage.text = Singleton<FCLocalization>.instance.GetStr("ET_BUY");
        buttonBuyLanguage.text = Singleton<FCLocalization>.instance.GetStr("ET_BUY");
        buttonApplyLanguage.text = Singleton<FCLocalization>.instance.GetStr("ET_APPLY");
    }

    /// <summary>
    /// Keeps the height fixed and scales the width. Example: a 56 by 28 atlas sprite gets width 56,
    /// and a 20 by 40 one gets width 14.
    /// </summary>
    private static void setImage(UISprite iconSprite, string imgName)
    {
        iconSprite.spriteName = imgName;
        UISpriteData sp = iconSprite.GetAtlasSprite();

        float aspect = (float) sp.width/sp.height;

        iconSprite.width = Mathf.RoundToInt(DEF_ICON_SIZE*aspect);
        iconSprite.height = DEF_ICON_SIZE;
    }

    public Consumable GetConsumable()
    {
        return consumable;
    }

    /// <summary>
    /// Changes only the colour theme, but still rebuilds the whole card.
    /// </summary>
    public void setColor(string color)
    {
        this.color = color;
        UpdateData();
    }

    /// <summary>
    /// Children are gathered first and then destroyed immediately, so the transform is not changed
    /// while it is being iterated and the following Reposition sees only the new stat slots.
    /// </summary>
    private void clearslots(GameObject slotsContainer)
    {
        List<GameObject> slots = new List<GameObject>();

        foreach (Transform slot in slotsContainer.transform)
        {
            slots.Add(slot.gameObject);
        }

        foreach (GameObject slot in slots)
        {
            DestroyImmediate(slot);
        }
    }
}
