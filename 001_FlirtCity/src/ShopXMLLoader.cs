using System;

/// <summary>
/// Lazily created singleton. GetItem needs Load first, since m_XMLData is only assigned in Load.
/// </summary>
public class ShopXMLLoader
{
    private static ShopXMLLoader instance;

    private ShopXMLData m_XMLData;

	/// <summary>
	/// True once every config of the last Load has been parsed.
	/// </summary>
	public bool isLoaded { get; private set; }

	
	// Singleton
	private ShopXMLLoader()
	{
	}

	public static ShopXMLLoader Instance
	{
		get
		{
			if (instance == null) {
				instance = new ShopXMLLoader();
			}
			return instance;
		}
	}

	// Public
	public void Load(Action onLoadComplete)
	{
		// Each call replaces all previously loaded data with a fresh instance.
		m_XMLData = new ShopXMLData();
		isLoaded = false;
		// Items that arrived before the configs get their drawing data once the configs are in.
		m_XMLData.Load(new XMLConfigLoader(), () =>
		{
			isLoaded = true;
			Shop.Instance.ApplyResources();
			SaveCalls.Call(onLoadComplete);
		});
	}

	public ItemResourceData GetItem(ShopXMLData.EType type, string name, string itemType, bool sex)
	{
		return m_XMLData.GetItem(type, name, itemType, sex);
	}
}
