/*
 * Draws an item's icon sprite and then applies the skin shader through SkinLogic. The sprite, or
 * its TK2DSpriteWidget, stays disabled until the image has loaded and been shaded.
 */
using UnityEngine;

public class OrganIcon : MonoBehaviour
{
    public tk2dSprite iconSprite;

    private Item m_Organ;
    private TK2DSpriteWidget m_Widget;

    public void BindOrgan(Item organ)
    {
        m_Widget = iconSprite.gameObject.GetComponent<TK2DSpriteWidget>();

        m_Organ = organ;

        setDrawObjectEnable(false);
        CollectionManager.DrawImage(iconSprite, organ.resourse.icon, OnDrawed);
    }

    private void OnDrawed(tk2dBaseSprite sprite)
    {
        // Only skin-colour items pass their own ID to the shader; every other item passes -1.
        int skinColorID = -1;

        if (m_Organ.type == Item.E_ItemType.EIT_SKIN_COLOR)
        {
            skinColorID = m_Organ.id;
        }

        if (m_Widget != null)
        {
			Singleton<SkinLogic>.instance.UpdateShader(skinColorID, m_Widget);
        }
        else
        {
			Singleton<SkinLogic>.instance.UpdateShader(skinColorID, iconSprite);
        }

        setDrawObjectEnable(true);
    }

    private void setDrawObjectEnable(bool value)
    {
        // When the sprite has a TK2DSpriteWidget, that component is toggled instead of the sprite
        // itself.
        if (m_Widget != null)
        {
            m_Widget.enabled = value;
        }
        else
        {
            iconSprite.enabled = value;
        }
    }
}
