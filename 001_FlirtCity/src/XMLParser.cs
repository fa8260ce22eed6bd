/*
 * Turns config XML into nested dictionaries of ItemResourceData. Cloth and body files become root
 * name, then child name, then Items; furniture becomes child name, then Items. Each item element
 * is converted recursively, with its text and attributes stored as strings.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class XMLParser
{
	public class Items : Dictionary<string, ItemResourceData> {}

	protected class ConfigData
	{
		public string	RootNode;
		public Vector3	DefPosition;
		public Vector3	DefScale;
	}

	protected readonly ConfigData	CLOTH			= new ConfigData
	{
		RootNode			= "cloth",
		DefPosition			= new Vector3(0, 0, 1),
		DefScale			= new Vector3(100, 100, 1)
	};
	
	protected readonly ConfigData	ORGANS			= new ConfigData
	{
		RootNode			= "body",
		DefPosition			= new Vector3(0, 0, 1),
		DefScale			= new Vector3(100, 100, 1)
	};

	protected readonly ConfigData	FURNITURE			= new ConfigData
	{
		RootNode			= "furniture",
		DefPosition			= new Vector3(0, 0, 1),
		DefScale			= new Vector3(20, 50, 1)
	};

	protected class NodeNames
	{
		public const string ICON				= "icon";
		public const string CLIP				= "clip";
		public const string CLIP_FLIPPED		= "clip_flipped";
		public const string ICON_SCALE			= "iconScale";
		public const string ICON_POS			= "iconPos";
		public const string ICON_ROT			= "iconRotation";
		public const string ICON_SPRITE			= "iconSprite";

		public static readonly string[] COORDS	= { "x", "y", "z" };
	}

	/// <summary>
	/// One document is reused by every parse and emptied afterwards, so parses on the same instance
	/// must not overlap. The null resolver stops external references from being fetched.
	/// </summary>
	protected XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };

	// Called by ShopXMLData
	public Dictionary<string, Dictionary<string, Items>> ParseCloth(string configContent)
	{
		return parseConfigWithTypes(configContent, CLOTH);
	}

	public Dictionary<string, Dictionary<string, Items>> ParseOrgans(string configContent)
	{
		return parseConfigWithTypes(configContent, ORGANS);
	}

	public Dictionary<string, Items> ParseFurniture(string configContent)
	{
		xmlDocument.LoadXml(configContent);
		var result = new Dictionary<string, Items>();


		// SelectNodes with the bare root name matches the document element only when it carries
		// that name; otherwise nothing is returned and the result is empty.
		XmlNodeList collection = xmlDocument.SelectNodes(FURNITURE.RootNode);
		// Furniture drops the root level, and a repeated child name overwrites the earlier one.
		foreach (XmlNode group in collection)
			foreach (XmlNode fileNode in group.ChildNodes)
				result[fileNode.Name] = parseItems(fileNode);

		xmlDocument.RemoveAll();
		
		return result;
	}

	private Dictionary<string, Dictionary<string, Items>> parseConfigWithTypes(string configContent, ConfigData confData)
	{
		var result = new Dictionary<string, Dictionary<string, Items>>();

		xmlDocument.LoadXml(configContent);
		
		XmlNodeList collection = xmlDocument.SelectNodes(confData.RootNode);
		foreach (XmlNode group in collection)
		{
			var g = new Dictionary<string, Items>();
			
			foreach (XmlNode fileNode in group.ChildNodes)
				g[fileNode.Name] = parseItems(fileNode);
			
			// Keyed by the root element's name; since only the document element can match, there
			// is at most one key.
			result[group.Name] = g;
		}
		
		xmlDocument.RemoveAll();
		
		return result;
	}

	private Items parseItems(XmlNode itemsNode, Items fillItems = null)
	{
		var items = fillItems ?? new Items();
		foreach (XmlNode itemNode in itemsNode.ChildNodes)
			items[itemNode.Name] = parseDataNode(itemNode);

		return items;
	}

	/// <summary>
	/// Example: &lt;hat&gt;&lt;icon&gt;a&lt;/icon&gt;&lt;pos x="1"/&gt;&lt;/hat&gt; gives a "hat"
	/// node with child "icon" holding string icon=a and child "pos" holding x=1. Elements that have
	/// element children recurse.
	/// </summary>
	private ItemResourceData parseDataNode(XmlNode parent)
	{
		var data = new ItemResourceData(parent.Name);
		foreach (XmlNode itemChild in parent.ChildNodes)
		{
			var childName = itemChild.Name;
			var dataChild = new ItemResourceData(childName);

			if (itemChild.ChildNodes.Count != 0) 
			{
			    // A single non-element child means plain text, which is stored under the tag's own
			    // name.
			    if(itemChild.ChildNodes.Count == 1 && itemChild.FirstChild.NodeType != XmlNodeType.Element) //we have simple one level tag
			    {
				    dataChild.AddString(childName, itemChild.FirstChild.Value);
			    } else
			    {
				    dataChild = parseDataNode(itemChild);
			    }
			} 
		    // XmlElement.Value is null, so this only stores text for non-element nodes mixed among
		    // the children.
		    if(!StringUtils.IsEmptyOrZero(itemChild.Value))
			{
				dataChild.AddString(childName,itemChild.Value);
			}

			if (itemChild.Attributes != null)
				foreach (XmlAttribute attribute in itemChild.Attributes)
					dataChild.AddString(attribute.Name, attribute.Value);

			data.AddObject(dataChild);
		}
		return data;
	}
}
