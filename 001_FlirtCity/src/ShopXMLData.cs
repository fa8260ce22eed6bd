/*
 * Holds the shop's XML resource configs. Load asks a loader for two clothing files, two body-part
 * files and the furniture file. Each file arrives in parseConfig, which stores it by file name and
 * indexes its pattern links. GetItem then looks up drawing data by category, name, type slot and
 * sex, falling back to a pattern entry and then to a base entry.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Nested by config file name, then root element name, then type node name, giving the Items of
/// that slot.
/// </summary>
public class ShopXMLItemsData : Dictionary<string, Dictionary<string, Dictionary<string, XMLParser.Items>>> { }

public class ShopXMLData
{
	// Internal
	public enum EType
	{
		ECloth,
		EOrgans,
		EFurniture
	}

	static readonly string[]	CLOTH			= { "shop_f", "shop_m" };
	static readonly string[]	ORGANS		= { "salon_f", "salon_m" };
	static readonly string		FURNITURE	= "FurnitureProperties";

	private ShopXMLItemsData	m_Cloth;
	private ShopXMLItemsData	m_Organs;

	private Dictionary<string, XMLParser.Items> m_Furniture;

	private XMLParser m_Parser;

    private Dictionary<string, string> mPatterns;

	public ShopXMLData()
	{
		m_Parser = new XMLParser();

		m_Cloth		= new ShopXMLItemsData();
		m_Organs	= new ShopXMLItemsData();
        mPatterns = new Dictionary<string, string>();
	}

	public void Load(IXMLConfigLoader loader, Action onComplete)
	{
		List<string> names = new List<string>();

		foreach (var name in CLOTH)
			names.Add(name);
		foreach (var name in ORGANS)
			names.Add(name);
		names.Add(FURNITURE);

		loader.Load(names.ToArray(), parseConfig, onComplete);
	}

	// Public
	public ShopXMLItemsData	GetClothData()
	{
		return m_Cloth;
	}

	public ItemResourceData GetItem(ShopXMLData.EType type, string name, string itemType, bool sex)
	{
		switch (type)
		{
		case EType.ECloth:		return findItem(m_Cloth, name, itemType, sex);
		case EType.EOrgans:		return findItem(m_Organs, name, itemType, sex);
		case EType.EFurniture:	return findFurniture(name, itemType);
		}

		return null;
	}


	private void parseConfig(string name, string content)
	{
		// Any name that is neither furniture nor a cloth file is parsed as body parts, so a new
		// config name added to Load lands in m_Organs.
		if (name == FURNITURE)
		{
			m_Furniture = m_Parser.ParseFurniture(content);
		} 
		else if (ArrayHelper.Exists(CLOTH, name))
		{
            var parsedClothItems = m_Parser.ParseCloth(content);
            // Dictionary.Add throws if the same file name is parsed twice into one instance.
            m_Cloth.Add(name, parsedClothItems);
            ParsePatterns(parsedClothItems);
		}
		else
		{
            var parsedOtherItems = m_Parser.ParseOrgans(content);
            m_Organs.Add(name, parsedOtherItems);
            ParsePatterns(parsedOtherItems);
		}
	}

    /// <summary>
    /// Builds mPatterns from every "pattern_items" entry, where each child names a pattern and
    /// holds comma-separated item ids. Example: child stripes with " 12, 15" maps "12" and "15" to
    /// stripes. An id listed under two patterns keeps the last one read.
    /// </summary>
    private void ParsePatterns(Dictionary<string, Dictionary<string, XMLParser.Items>> parsedItems)
    {
        foreach(var groupKeyValue in parsedItems)
        {
            foreach(var typeKeyValue in groupKeyValue.Value)
            {
                foreach(var itemNameKeyValue in typeKeyValue.Value)
                {
                    if(itemNameKeyValue.Key == "pattern_items")
                    {
                        foreach(var itemCompliantWithPattern in itemNameKeyValue.Value.IterateChilds())
                        {
                            string[] itemIds = itemCompliantWithPattern.value.Trim().Split(',');
                            for (int i = 0; i < itemIds.Length;i++)
                            {
                                mPatterns[itemIds[i].Trim()] = itemCompliantWithPattern.name;
                            }

                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Searches every group of every file for the type slot. A slot counts only if it has the base
	/// entry for the requested sex: false means base_f, true means base_m. In the first qualifying
	/// slot it returns the exact name, else the name's pattern, else the base, so no later slot is
	/// ever reached. It returns null when no slot qualifies.
	/// </summary>
	private ItemResourceData findItem(ShopXMLItemsData data, string name, string type, bool sex)
	{
		ItemResourceData item = null;

		foreach (var items in this.getItems(data))
		{
			XMLParser.Items i;
			if (!items.TryGetValue(type, out i))
            {
                continue;
            }
            if (!sex)
            {
                if (!i.ContainsKey("base_f"))
                {
                    continue;
                }
            }
            else if (!i.ContainsKey("base_m"))
            {
                continue;
            }

			if (i.TryGetValue(name, out item))
			{
				return item;
			}

		    var itemPattern = GetPattern(name);
      
            if (!StringUtils.IsEmptyOrZero(itemPattern) && i.TryGetValue(itemPattern, out item))
            {
                return item;
            }

            if (sex)
            {
                if (i.TryGetValue("base_m", out item)) return item;
            }
            else if (i.TryGetValue("base_f", out item)) return item;
		}
		
		return item;
	}
    /// <summary>
    /// Returns null when the id has no pattern.
    /// </summary>
    private string GetPattern(string itemId)
    {
        string pattern;
        mPatterns.TryGetValue(itemId, out pattern);
        return pattern;
    }

	/// <summary>
	/// Flattens the nested map into the per-type tables, file by file and then group by group.
	/// </summary>
	private IEnumerable<Dictionary<string, XMLParser.Items>> getItems(ShopXMLItemsData data)
	{
		foreach (var file in data)
			foreach (var group in file.Value)
				yield return group.Value;
	}

	/// <summary>
	/// Furniture has no sex split. The lookup tries the exact name, then the slot's "base" entry,
	/// and otherwise gives null. m_Furniture is set only once the furniture config has been parsed.
	/// </summary>
	private ItemResourceData findFurniture(string name, string type)
	{
		ItemResourceData item = null;

		XMLParser.Items i;
		if (m_Furniture.TryGetValue(type, out i))
		{
			if (i.TryGetValue(name, out item))
			{
				return item;
			}

			if (i.TryGetValue("base", out item))
			{
				return item;
			}
		}

		return item;
	}
}
