/*
 * Applies skin-color tinting to sprites. A skin color id above 0 names a skin-color organ whose
 * name holds four comma-separated numbers: brightness, contrast, hue and saturation. These are
 * packed into the RGBA channels of a color read by an HSB shader, while an id of 0 or below uses
 * the plain material and white. The skin organ map is re-read from the shop on construction, on
 * OnSaveShop and on every color lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class SkinLogic : Singleton<SkinLogic>{

    private const string SKIN_ICON = "icon_skin_color";
    private const string SHADER_NAME = "Unlit/Transparent HSB";
    private const float BRIGHTNESS_COEF = 0.33f;
    
    private Dictionary<int, Item> m_SkinItems;

    public SkinLogic()
    {
        m_SkinItems = Shop.Instance.GetOrgansByTypeAsDict(Item.E_ItemType.EIT_SKIN_COLOR);
    }

    public void UpdateShader(int skinColorID, tk2dBaseSprite sprite)
	{
        // The material is swapped before the color is set; for custom skins, a new HSB material is
        // created on each call, using the texture of the sprite's default material.
        UpdateMaterial(sprite, isCustomSkin(skinColorID));
         
		sprite.color = getColor(skinColorID);
	}

    public void UpdateShader(int skinColorID, TK2DSpriteWidget sprite){
        // The widget overload switches its shader type instead of replacing a material.
        sprite.shaderType = isCustomSkin(skinColorID) ?
            TK2DSpriteWidget.EShaderType.HSB :
            TK2DSpriteWidget.EShaderType.Simple;
        sprite.color = getColor(skinColorID);
    }
    
	public void OnSaveShop()
	{
        m_SkinItems = Shop.Instance.GetOrgansByTypeAsDict(Item.E_ItemType.EIT_SKIN_COLOR);

        // Gives every skin item the shared skin icon, and an empty parts array where none was set,
        // so later reads of parts find an empty array instead of null.
        foreach (var item in m_SkinItems)
		{
			item.Value.resourse.icon = SKIN_ICON;
            if (item.Value.resourse.parts == null)
            {
                item.Value.resourse.parts = new ItemPartInfo[0];
            }
		}
	}
	
	private Color getColor(int skinColorID)
	{
        m_SkinItems = Shop.Instance.GetOrgansByTypeAsDict(Item.E_ItemType.EIT_SKIN_COLOR);
        Item item;
        // Non-custom ids and ids not found among the skin organs both give white.
        if (isCustomSkin(skinColorID) && m_SkinItems.TryGetValue( skinColorID, out item)) 
		{
            return parseColor(item.name);
		}
		return Color.white;
	}

    public static void UpdateMaterial(tk2dBaseSprite sprite, bool customSkin)
    {
        if (customSkin)
        {
            var collection = sprite.Collection;
            Material colorMat = new Material(Shader.Find(SHADER_NAME));
            colorMat.mainTexture = getDefMaterial(sprite).mainTexture;
            sprite.GetComponent<Renderer>().material = colorMat;
        }
        else
        {
            sprite.GetComponent<Renderer>().material = getDefMaterial(sprite);
        }
    }

    private static Material getDefMaterial(tk2dBaseSprite sprite)
    {
        return sprite.GetCurrentSpriteDef().materialInst;
    }

    private static bool isCustomSkin(int skinColorID)
    {
        return skinColorID > 0;
    }
	
	private static Color parseColor(string skinParams)
	{
		string[] parts = skinParams.Split(new char[] {','});
        float brightness = float.Parse(parts[0], CultureInfo.InvariantCulture);
        float contrast = float.Parse(parts[1], CultureInfo.InvariantCulture);
        float hue = float.Parse(parts[2], CultureInfo.InvariantCulture);
        float saturation = float.Parse(parts[3], CultureInfo.InvariantCulture);
		return ToShaderColor(brightness, contrast, hue, saturation);
	}

    public static Color ToShaderColor(float brightness, float contrast, float hue, float saturation)
    {
        // Each value is mapped into 0..1 by convert. For example, brightness 30 becomes 9.9, then
        // (9.9 + 100) / 200 = 0.5495, and contrast 0 gives 0.5.
        Color res = new Color(0f, 0f, 0f, 0f);
        res.r = convert(hue + 180f, 180f);
        res.g = convert(brightness * BRIGHTNESS_COEF, 100f);
        res.b = convert(contrast, 100f);
        res.a = convert(saturation, 100f);
        // The saturation channel is kept at 0.002 or more, so it never reaches 0.
        res.a = Mathf.Max(res.a, 0.002f);
        return res;
    }

    private static float convert(float val, float halfLimit)
    {
        val += halfLimit;
        val /= halfLimit * 2f;
        float convval = Mathf.Floor(val);
        // Returns the fractional part, except that an exact whole number is returned as it is. Hue
        // 0 gives 180 + 180 = 360 and 360 / 360 = 1, which stays 1, while hue 90 gives 450 / 360 =
        // 1.25, which becomes 0.25.
        if (Mathf.Approximately(convval, val))
        {
            return val;
        }
        val -= convval;
        return val;
    }
}
