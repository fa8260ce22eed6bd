/*
 * Holds one catalogue item, filled from server JSON by ParseData and from a resource tree by
 * ParseResources. Prices, unlock state and shop index are worked out on demand from that data, the
 * current player's level read through Singleton<User>, and the values in Settings. ParseType turns
 * the server type string into an E_ItemType, and the is* helpers group those types into
 * categories. Parts are built through the virtual CreatePart and ParseParam so subclasses can add
 * their own part data. ParseResources uses the name set by ParseData, so ParseData has to run
 * first. Equality and hashing use only the id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using UnityEngine;

[System.Serializable]
public class Item
{
	public enum GlobalItemTypes_E
	{
		Cloth,
		Organ,
		Consumable,
		SpecialItem,
		Furniture,
	}

	[System.Serializable]
	public enum E_ItemType
	{
		EIT_NONE             	,
        EIT_EYES				,
        EIT_HAIR				,
        EIT_NOSE				,
        EIT_MOUTH				,
        EIT_SKIN_COLOR			,
        EIT_SPECIAL_FEATURES	,
        EIT_BROWS				,
        EIT_SHOES               ,
        EIT_LB_CLOTHES          ,
        EIT_UB_CLOTHES          ,
        EIT_FULL_CLOTHES        ,
        EIT_HATS				,
        EIT_ACCESSORIES			,
        EIT_BANGLES_LEFT		,
        EIT_BANGLES_RIGHT		,
        EIT_EARRINGS			,
        EIT_NECKLACES			,
        EIT_ANIMALS				,
        EIT_HANDBAG				,
        EIT_OUTDOOR_ACCSS		,
        EIT_GLOVES				,
        EIT_SCARF				,
        EIT_RING_LEFT			,
        EIT_RING_RIGHT			,
        EIT_BIG_BANGLES_LEFT	,
        EIT_BANGLES_DOUBLE		,
        EIT_WINGS				,
        EIT_ITEM_IN_THE_MOUTH	,
		EIT_BUFFS				,
		EIT_ENERGETICS			,
        EIT_EVENT				,
        EIT_SUPER_ACTIONS		,
        EIT_WALLPAPER			,
        EIT_FLOOR				,
        EIT_FURNITURE			,
        EIT_MISC				,
		EIT_DEVICE				,
		EIT_WINDOW				,
        EIT_RAW					,
        EIT_KEEP_IN_HAND		,
		EIT_GLOVES_LONG			,
	}

	/// <summary>
	/// Visual resources for the item. CanBeShowed is true when there is a non-empty icon or at
	/// least one part.
	/// </summary>
	[System.Serializable]
	public struct resource_t
	{
		public ItemPartInfo[] parts;
		public string icon;

		public bool HasParts()
		{
			return this.parts != null && this.parts.Length > 0;
		}

		public bool CanBeShowed()
		{
			return !string.IsNullOrEmpty(this.icon) || this.HasParts();
		}
	}

    /// <summary>
    /// Default icon position and scale, applied to every new part before that part's own parameters
    /// are read.
    /// </summary>
    protected class ConfigData
    {
        public Vector3 DefPosition;
        public Vector3 DefScale;
    }

    public int id;

    public E_ItemType type;
    /// <summary>
    /// The type as the server names it; the shop configs are keyed by it.
    /// </summary>
    public string typeName;

    /// <summary>
    /// Not serialized. It is rebuilt by ParseResources instead.
    /// </summary>
    [System.NonSerialized]
    public resource_t resourse;

    public string name;
    public string label;
    public string description;
    
    /// <summary>
    /// A value above zero makes the item golden, which changes the unlock, sell and gold-price
    /// calculations.
    /// </summary>
    public int goldPrice;

	public bool visible;

    public int level;
    /// <summary>
    /// Multiplier applied by GetUnlockPrice to turn the item's price into its early-unlock price.
    /// </summary>
    public float unlock;

    public bool sex;
	public bool newItem;

	public string bankCard;
    public int setId;

	public string group;
	public bool mainInGroup;
    /// <summary>
    /// Six slots filled by ParseData: three skill bonuses, then the energy bonus, then the
    /// experience bonus. The sixth slot is always set to empty.
    /// </summary>
    public string[] stats = new string[6];
    public int[] colorIds = new int[0];
    public int[] styleIds = new int[0];

	const string PRICE_RELATED_TO_LEVEL = "level";
	
	/// <summary>
	/// A flat silver price, or a price per player level when mPriceRelatedTo is "level".
	/// </summary>
	int mBaseSilverPrice;
	string mPriceRelatedTo;

	/// <summary>
	/// A single builder shared by every Item, so each ReplaceResourceId call resets and reuses the
	/// same buffer.
	/// </summary>
	static StringBuilder sSB = new StringBuilder();

    public Item()
    {
        // The icon starts empty, so CanBeShowed stays false until ParseResources finds an icon or
        // parts.
        resourse.icon = string.Empty;
    }

    /// <summary>
    /// Any string not listed, including an empty one, gives EIT_NONE. Several room strings share
    /// one category, so "wallpaper" and "kitchen_wall" both become EIT_WALLPAPER.
    /// </summary>
    public static E_ItemType ParseType(string value)
    {
        E_ItemType type = E_ItemType.EIT_NONE;

        switch (value)
        {
            case "eyes": type = E_ItemType.EIT_EYES; break;
            case "hair": type = E_ItemType.EIT_HAIR; break;
            case "nose": type = E_ItemType.EIT_NOSE; break;
            case "mouth": type = E_ItemType.EIT_MOUTH; break;
            case "skin_color": type = E_ItemType.EIT_SKIN_COLOR; break;
            case "special_features": type = E_ItemType.EIT_SPECIAL_FEATURES; break;
            case "brows": type = E_ItemType.EIT_BROWS; break;
            case "shoes": type = E_ItemType.EIT_SHOES; break;
            case "lb_clothes": type = E_ItemType.EIT_LB_CLOTHES; break;
            case "ub_clothes": type = E_ItemType.EIT_UB_CLOTHES; break;
            case "full_clothes": type = E_ItemType.EIT_FULL_CLOTHES; break;
            case "hats": type = E_ItemType.EIT_HATS; break;
            case "accessories": type = E_ItemType.EIT_ACCESSORIES; break;
            case "bangles_left": type = E_ItemType.EIT_BANGLES_LEFT; break;
            case "bangles_right": type = E_ItemType.EIT_BANGLES_RIGHT; break;
            case "earrings": type = E_ItemType.EIT_EARRINGS; break;
            case "necklaces": type = E_ItemType.EIT_NECKLACES; break;
            case "animals": type = E_ItemType.EIT_ANIMALS; break;
			case "handbag": type = E_ItemType.EIT_HANDBAG; break;
            case "outdoor_accss": type = E_ItemType.EIT_OUTDOOR_ACCSS; break;
            case "gloves": type = E_ItemType.EIT_GLOVES; break;
            case "scarf": type = E_ItemType.EIT_SCARF; break;
            case "ring_left": type = E_ItemType.EIT_RING_LEFT; break;
            case "ring_right": type = E_ItemType.EIT_RING_RIGHT; break;
            case "big_bangles_left": type = E_ItemType.EIT_BIG_BANGLES_LEFT; break;
            case "bangles_double": type = E_ItemType.EIT_BANGLES_DOUBLE; break;
            case "wings": type = E_ItemType.EIT_WINGS; break;
            case "keep_in_hand": type = E_ItemType.EIT_KEEP_IN_HAND; break;
            case "gloves_long": type = E_ItemType.EIT_GLOVES_LONG; break;
            case "item_in_the_mouth": type = E_ItemType.EIT_ITEM_IN_THE_MOUTH; break;
            case "buffs": type = E_ItemType.EIT_BUFFS; break;
            case "energetics": type = E_ItemType.EIT_ENERGETICS; break;
            case "event": type = E_ItemType.EIT_EVENT; break;
            case "super_actions": type = E_ItemType.EIT_SUPER_ACTIONS; break;
            case "wallpaper": 
			case "kitchen_wall": type = E_ItemType.EIT_WALLPAPER; break;
            case "floor": 
			case "kitchen_floor": type = E_ItemType.EIT_FLOOR; break;
            case "sofa": 
			case "chair": type = E_ItemType.EIT_FURNITURE; break;
            case "coffe_maker": 
			case "microwave": 
			case "computer": 
			case "kettle": 
			case "stereo": 
			case "tv": 
			case "oven": 
			case "mixer": 
			case "fridge": 
			case "icecream_machine":
			case "ice_machine": type = E_ItemType.EIT_DEVICE; break;
            case "windows": type = E_ItemType.EIT_WINDOW; break;
            case "poster": 
			case "indoor_accss":
			case "carpet":
			case "poster2":	
			case "houseplant": type = E_ItemType.EIT_MISC; break;
            case "raw": type = E_ItemType.EIT_RAW; break;
        }

        return type;
    }

	/// <summary>
	/// Normally returns the listed gold and silver prices. When useLevel is set and the item is
	/// still locked, the whole cost becomes the gold unlock price and the silver cost drops to
	/// zero.
	/// </summary>
	public void GetPrice(out int aSilverPrice, out int aGoldPrice, bool useLevel = true)
	{
		aGoldPrice = goldPrice;
		aSilverPrice = silverPrice;

		if (useLevel && !isUnlocked) {
			aGoldPrice = GetUnlockPrice();
			aSilverPrice = 0;
		}
	}

	/// <summary>
	/// True only when the server marked the silver price as scaling with the player's level.
	/// </summary>
	bool isSilverPriceLevel
	{
		get {
			if (string.IsNullOrEmpty(mPriceRelatedTo)) {
				return false;
			}

			return mPriceRelatedTo == PRICE_RELATED_TO_LEVEL;
		}
	}

	/// <summary>
	/// For a level-scaled item with a base of 20 and a player at level 7, this returns 140.
	/// Otherwise it returns the base unchanged.
	/// </summary>
	public int silverPrice
	{
		get {
			if (isSilverPriceLevel) {
				return mBaseSilverPrice * Singleton<User>.instance.playerData.level;
			}

			return mBaseSilverPrice;
		}
	}

    /// <summary>
    /// Checked in order: items of level 1 or below are unlocked, then golden items, then items at
    /// or below the player's level. A cloth item above the player's level is unlocked only if its
    /// level equals a shop-opening level and that shop has been bought.
    /// </summary>
    public bool isUnlocked
    {
        get
        {
			if (level <= 1) {
				return true;
			}

            if (isGolden())
            {
                return true;
            }

            if (level <= Singleton<User>.instance.playerData.level)
            {
                return true;
            }
			// Cloth whose level opens a shop is unlocked when that shop is bought
            else if (isCloth())
            {
				// Only an exact match with an opening level counts here, so a cloth item whose
				// level lies between two opening levels stays locked.
				for (int i = 0; i < Settings.shopsOpenLevels.Length; i++) {
					if (level == Settings.shopsOpenLevels[i]) {
						return Singleton<User>.instance.IsShopBought(i);
					}
				}
            }

            return false;
        }
    }

	/// <summary>
	/// Unlike isUnlocked, there is no shortcut for golden items here. A cloth item above the
	/// player's level is placed in the band of shop-opening levels that contains it, and is then
	/// unlocked if the band's start is within the player's level or that shop is bought. Non-cloth
	/// items above the player's level are locked.
	/// </summary>
	public bool isUnlockedInShop
	{
		get
		{
			if (level <= Singleton<User>.instance.playerData.level)
			{
				return true;
			}
			else if (isCloth())
			{
				if (level < Settings.shopsOpenLevels[0])
				{
					return true;
				}

				// With opening levels [5, 10, 15], an item of level 12 and a player of level 8
				// fall into band 1. Because 10 is above 8, the result depends on whether shop 1
				// was bought.
				for (int i = 0; i < Settings.shopsOpenLevels.Length - 1; i++)
				{
					if (level >= Settings.shopsOpenLevels[i] && 
						level < Settings.shopsOpenLevels[i + 1])
					{
						if (Settings.shopsOpenLevels[i] <= Singleton<User>.instance.playerData.level)
						{
							return true;
						}
						return Singleton<User>.instance.IsShopBought(i);
					}
				}

				// Levels at or above the last opening level fall through to the last shop.
				int lasti = Settings.shopsOpenLevels.Length - 1;
				return Singleton<User>.instance.IsShopBought(lasti);
			}

			return false;
		}
	}

	/// <summary>
	/// Returns the band index of the item's level. With opening levels [5, 10, 15], levels 3 and 7
	/// give 0, level 12 gives 1 and level 20 gives 2.
	/// </summary>
	public int GetShopId()
	{
		if (level < Settings.shopsOpenLevels[0])
		{
			return 0;
		}

		for (int i = 0; i < Settings.shopsOpenLevels.Length - 1; i++)
		{
			if (level >= Settings.shopsOpenLevels[i] && 
				level < Settings.shopsOpenLevels[i + 1])
			{
				return i;
			}
		}

		return Settings.shopsOpenLevels.Length - 1;
	}

    /// <summary>
    /// Free means the item is not golden and its current silver price, after any level scaling, is
    /// zero.
    /// </summary>
    public bool isFree
    {
        get
        {
            return !isGolden() && silverPrice == 0;
        }
    }

	public bool isRealMoneyItem
	{
		get
		{
			return !string.IsNullOrEmpty(bankCard);
		}
	}

    /// <summary>
    /// A golden item costs goldPrice times unlock, truncated. When there is also a silver price,
    /// that result is replaced by the silver price converted to gold for the player's level, times
    /// unlock and rounded up. A result of 0 becomes 1, so unlocking always costs something; for
    /// example, a gold price of 50 with an unlock of 0.2 gives 10.
    /// </summary>
    public int GetUnlockPrice()
    {
        int price = 0;

        if (isGolden())
        {
            price = (int)(goldPrice * unlock);
        }

        if (silverPrice > 0)
        {
            price = Mathf.CeilToInt((silverPrice / (Settings.gold2silver * Singleton<User>.instance.playerData.level)) * unlock);
        }
		
        if (price == 0)
        {
            price = 1;
        }

		return price;
    }

    /// <summary>
    /// A golden item's gold price is scaled by the sell coefficient, truncated, converted to silver
    /// and then multiplied by the player's level. Any other item sells for its silver price times
    /// the coefficient, truncated.
    /// </summary>
    public int GetSellPrice()
    {
        int price = 0;

        if (isGolden())
        {
            price = (int)(goldPrice * Settings.itemSellCoeff);
            // gold to silver and to the full number
            price = (int)(price * Settings.gold2silver)
				* Singleton<User>.instance.playerData.level;
        }
        else
        {
            price = (int)(silverPrice * Settings.itemSellCoeff);
        }

        return price;
    }

    /// <summary>
    /// Uses the gold price if one is set. Otherwise it converts the silver price to gold and rounds
    /// up.
    /// </summary>
    public int GetPriceInGold()
    {
        if(goldPrice>0)
            return goldPrice;
        else
            return Mathf.CeilToInt(silverPrice / Settings.gold2silver);

    }

    /// <summary>
    /// Counts the stat slots that are neither the empty string nor "0".
    /// </summary>
    public int GetStatsCount()
    {
        int count = 0;
        for (int i = 0; i < stats.Length; i++)
        {
            if (stats[i] != string.Empty && stats[i] != "0") count++;
        }
        return count;
    }

    /// <summary>
    /// These are the wearable types. Body features, buffs, events and room categories all return
    /// false.
    /// </summary>
    public bool isCloth()
    {
        switch (type)
        {
            case E_ItemType.EIT_SHOES:
            case E_ItemType.EIT_LB_CLOTHES:
            case E_ItemType.EIT_UB_CLOTHES:
            case E_ItemType.EIT_FULL_CLOTHES:
            case E_ItemType.EIT_HATS:
            case E_ItemType.EIT_ACCESSORIES:
            case E_ItemType.EIT_BANGLES_LEFT:
            case E_ItemType.EIT_BANGLES_RIGHT:
            case E_ItemType.EIT_EARRINGS:
            case E_ItemType.EIT_NECKLACES:
            case E_ItemType.EIT_ANIMALS:
            case E_ItemType.EIT_HANDBAG:
            case E_ItemType.EIT_OUTDOOR_ACCSS:
            case E_ItemType.EIT_GLOVES:
            case E_ItemType.EIT_SCARF:
            case E_ItemType.EIT_RING_LEFT:
            case E_ItemType.EIT_RING_RIGHT:
            case E_ItemType.EIT_BIG_BANGLES_LEFT:
            case E_ItemType.EIT_BANGLES_DOUBLE:
            case E_ItemType.EIT_WINGS:
			case E_ItemType.EIT_ITEM_IN_THE_MOUTH:
			case E_ItemType.EIT_KEEP_IN_HAND:
			case E_ItemType.EIT_GLOVES_LONG:
                return true;
            default:
                return false;
        }
    }

    public bool isOrgan()
    {
        switch (type)
        {
            case E_ItemType.EIT_EYES:
            case E_ItemType.EIT_HAIR:
            case E_ItemType.EIT_NOSE:
            case E_ItemType.EIT_MOUTH:
            case E_ItemType.EIT_SKIN_COLOR:
            case E_ItemType.EIT_SPECIAL_FEATURES:
            case E_ItemType.EIT_BROWS:
                return true;
            default:
                return false;
        }
    }

	/// <summary>
	/// Of all the types, only hats count as face accessories.
	/// </summary>
	public bool isFaceAccessoire()
	{
		switch (type)
		{
		case E_ItemType.EIT_HATS:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Matches the room categories that ParseType produces. EIT_RAW is not included.
	/// </summary>
	public bool isFurniture()
	{
		switch (type) {
		case E_ItemType.EIT_WALLPAPER:
		case E_ItemType.EIT_FLOOR:
		case E_ItemType.EIT_FURNITURE:
		case E_ItemType.EIT_MISC:
		case E_ItemType.EIT_DEVICE:
		case E_ItemType.EIT_WINDOW:
			return true;
		default:
			return false;
		}
	}

    public bool isGolden()
    {
        return goldPrice > 0;
    }

    /// <summary>
    /// Virtual so subclasses can change the starting transform of each part. The base starts parts
    /// at position (0, 0, 1) with a scale of 100 on x and y.
    /// </summary>
    protected virtual ConfigData GetDefaultData()
    {
        ConfigData data = new ConfigData();

        data.DefPosition = new Vector3(0, 0, 1);
        data.DefScale = new Vector3(100, 100, 1);

        return data;
    }

    /// <summary>
    /// Each "part" child becomes a part that starts from the defaults and is then overridden by its
    /// own parameters. An "icon" child sets the icon with %ResourceId% replaced by the item's name.
    /// </summary>
    public virtual void ParseResources(ItemResourceData data)
    {
        List<ItemPartInfo> parts = new List<ItemPartInfo>();

        foreach (var part in data.IterateChilds())
        {
            if (part.name == "part")
            {
                var temp = CreatePart(part["name"]);

                ConfigData cData = GetDefaultData();

                temp.iconScale[0] = cData.DefScale.x;
                temp.iconScale[1] = cData.DefScale.y;
                temp.iconScale[2] = cData.DefScale.z;

                temp.iconPos[0] = cData.DefPosition.x;
                temp.iconPos[1] = cData.DefPosition.y;
                temp.iconPos[2] = cData.DefPosition.z;

                foreach (var param in part.IterateChilds())
                {
                    ParseParam(temp, param);
                }

                parts.Add(temp);
            }

            if (part.name == "icon")
            {
                resourse.icon = ReplaceResourceId(part.value);
            }
        }

        // Replaces any earlier parts, and leaves an empty array when the tree has no "part"
        // children.
        resourse.parts = parts.ToArray();
    }

    protected virtual ItemPartInfo CreatePart(string name)
    {
        return new ItemPartInfo(name);
    }

    /// <summary>
    /// Parameter names not listed here are ignored. Subclasses call this base method first and then
    /// handle their own names.
    /// </summary>
    protected virtual void ParseParam(ItemPartInfo parsedPart, ItemResourceData param)
    {
        switch (param.name)
        {
            case "clip":
                parsedPart.clip = ReplaceResourceId(param.value);
                break;

            case "clip_flipped":
                parsedPart.clipFlipped = ReplaceResourceId(param.value);
                break;

            case "iconScale":
                parsedPart.iconScale = ParseVector(param);
                break;

            case "iconPos":
                parsedPart.iconPos = ParseVector(param);
                break;

            case "iconRotation":
                parsedPart.iconRotation = float.Parse(param.value, CultureInfo.InvariantCulture);
                break;

            case "iconSprite":
                parsedPart.iconClip = ReplaceResourceId(param.value);
                break;
        }
    }

    /// <summary>
    /// Any axis not present stays 0. An "iconScale" that gives only x and y therefore gets a z of 0
    /// instead of the default 1.
    /// </summary>
    float[] ParseVector(ItemResourceData data)
    {
        float[] values = new float[3];

        foreach (var param in data.IterateChilds())
        {
            switch (param.name)
            {
                case "x":
                    values[0] = float.Parse(param.value, CultureInfo.InvariantCulture);
                    break;

                case "y":
                    values[1] = float.Parse(param.value, CultureInfo.InvariantCulture);
                    break;

                case "z":
                    values[2] = float.Parse(param.value, CultureInfo.InvariantCulture);
                    break;
            }
        }

        return values;
    }

    /// <summary>
    /// Reads the common catalogue fields. Flags such as visible, topInGroup and new are true only
    /// for the exact string "1", and sex is true only for "m".
    /// </summary>
    public virtual void ParseData(SimpleJSON.JSONNode data)
    {
        id = data["id"].AsInt;

		bankCard = (string)data["bankCard"];

        typeName = (string)data["type"];
        type = ParseType(typeName);
        label = (string)data["name"];
        name = (string)data["resourse"];
        visible = data["visible"].Value == "1";
        description = (string)data["description"];
		mBaseSilverPrice = data["priceIngame"].AsInt;
		mPriceRelatedTo = (string)data["priceRelatedTo"];
        goldPrice = data["priceReal"].AsInt;
        // Parsed with the invariant culture, so "0.5" reads the same on every locale.
        unlock = float.Parse((string)data["unlock"], CultureInfo.InvariantCulture);
		group = (string)data["group"];
		// The literal string "null" is treated as having no group.
		if (group == "null") {
			group = string.Empty;
		}
		mainInGroup = data["topInGroup"].Value == "1";
        level = data["minLevel"].AsInt;
        sex = data["sex"].Value == "m";
		newItem = data["new"].Value == "1";

        stats[0] = (string)data["skill1Bonus"];
        stats[1] = (string)data["skill2Bonus"];
        stats[2] = (string)data["skill3Bonus"];
        stats[3] = (string)data["energyBonus"];
        stats[4] = (string)data["expBonus"];
        stats[5] = string.Empty;

        // The color and style arrays are only reallocated when their length changes. Otherwise
        // they are overwritten in place.
        int c = data["colors"].Count;
        if (c != colorIds.Length) 
            colorIds = new int[data["colors"].Count];


        for (int i = 0; i < c; i++)
        {
            colorIds[i] = data["colors"][i].AsInt;
        }

        int s = data["styles"].Count;
        if (s != styleIds.Length) styleIds = new int[s];
        for (int i = 0; i < s; i++)
        {
            styleIds[i] = data["styles"][i].AsInt;
        }

        // A missing or empty "set" value means the item belongs to no set and gets 0.
        if (string.IsNullOrEmpty(data["set"].Value))
        {
            setId = 0;
        }
        else
        {
            setId = data["set"].AsInt;
        }
    }

    /// <summary>
    /// Two items are equal when their ids match, whatever their other fields hold, and GetHashCode
    /// returns the id to stay consistent with this.
    /// </summary>
    public override bool Equals(object obj)
    {
        Item item = obj as Item;
        if (item != null)
        {
            return item.id == id;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return id;
    }

    /// <summary>
    /// Substitutes the item's name into a resource path, so "items/%ResourceId%/icon" with the name
    /// "sofa_01" becomes "items/sofa_01/icon".
    /// </summary>
    string ReplaceResourceId(string source)
    {
        sSB.Length = 0;
        sSB.Append(source);
        sSB.Replace("%ResourceId%", name);
        return sSB.ToString();
    }
}
