/*
 * Applies a skin-colour shader and a tint to a set of registered body sprites. The colour ID comes
 * from a callback read at the start of each full update. StartBatchUpdate and FinishBatchUpdate
 * form a counter: while it is above zero every update is skipped, and the call that brings it back
 * to zero runs one full update. The tint and custom-skin setters update only when the value
 * actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace charRender
{
    public class BotSkinColor
    {
        public delegate int DGetSkinColor();
        
        private DGetSkinColor m_GetSkinColor;
        private HashSet<tk2dBaseSprite> m_BodyParts;
        private int m_UpdateBatchCounter;
        private Color m_Tint = Color.white;
        private bool m_CustomSkinEnabled = true;
        private int m_SkinColorID;

		public BotSkinColor(DGetSkinColor getSkinColor)
        {
            m_BodyParts = new HashSet<tk2dBaseSprite>();
            m_GetSkinColor = getSkinColor;
        }

        public void OnOrgansUpdated()
        {
            if (!canUpdateSkinColor()) { return; }
            // The ID is fetched once per pass, so every sprite in the set gets the same ID.
            m_SkinColorID = m_GetSkinColor();
            
            foreach (tk2dBaseSprite sprite in m_BodyParts)
            {
                updateBodySprite(sprite);
            }
        }
        
        public void FinishBatchUpdate()
        {
            // Each call needs an earlier StartBatchUpdate; nested batches update only when the
            // outermost one finishes.
            m_UpdateBatchCounter--;
            if (m_UpdateBatchCounter == 0)
            {
                OnOrgansUpdated();
            }
        }

        public void StartBatchUpdate()
        {
            m_UpdateBatchCounter++;
        }

        public void SetTint(Color value)
        {
            if (value == m_Tint) { return; }
            m_Tint = value;
            OnOrgansUpdated();
        }

        public void SetCustomSkinEnabled(bool value)
        {
            if (m_CustomSkinEnabled == value) { return; }
            m_CustomSkinEnabled = value;
            OnOrgansUpdated();
        }

        public void AddBodySprite(tk2dBaseSprite sprite, bool needUpdateSprite)
        {
            m_BodyParts.Add(sprite);
            if (needUpdateSprite)
            {
                // A sprite updated here uses the ID from the last full pass, not a fresh callback
                // read.
                updateBodySprite(sprite);
            }
        }

        public void Clear()
        {
            m_BodyParts.Clear();
        }

        private void updateBodySprite(tk2dBaseSprite sprite)
        {
            if (!canUpdateSkinColor()) { return; }
			// With custom skin off, the shader gets -1 instead of the stored ID.
			int skinColorId = m_CustomSkinEnabled ? m_SkinColorID : -1;
            var widget = sprite.gameObject.GetComponent<TK2DSpriteWidget>();
            if (widget != null)
            {
				Singleton<SkinLogic>.instance.UpdateShader(skinColorId, widget);
            }
            else
            {
				Singleton<SkinLogic>.instance.UpdateShader(skinColorId, sprite);
            }
            

            // The tint multiplies the sprite's colour as it stands after the shader call; the
            // default white leaves that colour unchanged.
            sprite.color *= m_Tint;
        }

        private bool canUpdateSkinColor()
        {
            return m_UpdateBatchCounter == 0;
        }
    }
}
