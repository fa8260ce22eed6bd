/*
 * Describes each scene in E_Name with one cached SceneData per value, all created on the first Get
 * call. strName is the name used to load the Unity scene: the enum name, plus "HD" when HD mode is
 * on and the scene has an HD variant.
 */
using System.Collections.Generic;
using System;

public class SceneData
{
	public const string SALON_TARGET_PART = "salon";
	public const string WARDROBE_TARGET_PART = "wardrobe";
	public const string SALON_TUT_TARGET_PART = "salonTut";
	public const string SHOP_TUT_TARGET_PART = "shopTut";

	public enum E_Name 
	{
	    Undefined = 0,
	    GameStart,
	    City,
	    ClothShop,
	    ShowTypeSelect,
	    ShowTargetSelect,
	    Show,
	    TrainingRoom,
	    OfficeScene,
	    BuffShop,
	    House,
	    Tops,
	    BeautyShop,
	    ChooseShop,
	    CharacterCreation,
	    LoadBundles,
	    ShowRoom
	}
	
	public SceneData.E_Name name { get; private set; }

	public bool	isLoadingScene 
    {
		get { return name == SceneData.E_Name.LoadBundles; }
	}

    public bool isQuickScene
    {
        get { return name == SceneData.E_Name.BuffShop; }
    }

	public string strName 
    {
		get 
        {
			string s = name.ToString();
			
			if (ScreenSettings.HDMode && _hasHD)
			{
				s += "HD";
			}
			
		    return s;
        }
    }

	private bool		_hasHD;




    private static Dictionary<E_Name, SceneData> s_data;



    private SceneData(SceneData.E_Name a_eName, bool a_hasHD)
    {
        name = a_eName;
        _hasHD = a_hasHD;
    }

	public static SceneData Get(E_Name a_name)
    {
        if (s_data == null)
        {
            // The set stays empty, so every scene gets _hasHD false and strName never adds the
            // suffix.
            HashSet<E_Name> hasHd = new HashSet<E_Name>(); // don't use HD

            s_data = new Dictionary<SceneData.E_Name, SceneData>();
			
            Array aValues = Enum.GetValues(typeof(E_Name));
            foreach (E_Name name in aValues)
            {
                s_data[name] = new SceneData(name, hasHd.Contains(name));
            }
        }

        // A value cast to E_Name outside the declared members throws KeyNotFoundException.
        return s_data[a_name];
    }
}
