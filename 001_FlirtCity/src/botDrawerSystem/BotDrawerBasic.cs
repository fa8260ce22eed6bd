/*
 * A Unity component that draws a dressed bot from items, handing the sprite work to a
 * BotDrawerDrawing created on Awake. Each DrawBot call hides everything and resets the skin state.
 * It then draws the base body parts for the chosen sex, draws the parts of each cloth or organ
 * item, and applies the skin color last. When the drawing reports its sprites loaded, the object
 * is activated and onLoaded fires. A one-shot callback set by WaitForDrawingEnd is then invoked
 * and cleared.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace botDrawerSystem
{

    public class BotDrawerBasic : MonoBehaviour, ILoadable
    {
        public event Action<ILoadable> onLoaded;

        /// <summary>
        /// Base depth and per-slot depth step, handed to BotDrawerDrawing.
        /// </summary>
        public float startDepth = -0.03f;
        public float slotDepthStep = -0.001f;

        public GameObject slotPrefab;

        protected Action<GameObject> m_DrawingEndCallback;
        protected BotDrawerDrawing m_drawing;

        /// <summary>
        /// True while a drawing exists and still has sprites loading; false before Init.
        /// </summary>
        public bool inProgress
        {
            get
            {
                return m_drawing!=null ? !m_drawing.isAllSpritesLoaded() : false;
            }
        }

        /// <summary>
        /// Keeps Awake from running Init again if it has already run.
        /// </summary>
        protected bool mInited = false;

        protected virtual void Awake()
        {
            if(!mInited)
            {
                Init();
            }
        }

        protected void Init()
        {
            mInited = true;
            // The drawing receives a flag for a negative x scale, plus isEnabled and OnProgressEnd
            // as callbacks.
            m_drawing = new BotDrawerDrawing(transform.localScale.x < 0f, gameObject, slotPrefab, startDepth, slotDepthStep, isEnabled, OnProgressEnd);
        }

        void OnDestroy()
        {
            m_drawing.Clear();
        }

        public void DrawBot(int[] items, bool sex)
        {
            List<Item> list = Shop.Instance.GetItemsById(items);
            List<Item> invalidItems = new List<Item>();
            // Items that are not BotEquipbale are collected first and removed in a second pass, so
            // the indexed loop does not skip entries.
            for (int i = 0; i < list.Count; i++)
            {
                BotEquipbale c = list[i] as BotEquipbale;
                if (c == null)
                    invalidItems.Add(list[i]);
            }
            for (int i = 0; i < invalidItems.Count; i++)
                list.Remove(invalidItems[i]);
            invalidItems.Clear();
            DrawBot(list, sex);
        }

        public virtual void DrawBot(IEnumerable<Item> items, bool sex, bool salonMode = false)
        {
            // Order matters: clear and reset, draw the base body, draw the items, then apply the
            // skin color gathered from a skin-color item.
            m_drawing.HideAll();
            m_drawing.ResetSkin();
            m_drawing.ResetBeforeDrawing();
            UpdateBodyParts(sex);
            foreach (Item e in items)
            {
                if (!(e.isCloth() || e.isOrgan()))
                    continue;

                // A skin-color item draws nothing itself. Its id is stored, and UpdateSkinColor
                // applies it after the loop.
                if (e.type == Item.E_ItemType.EIT_SKIN_COLOR) {
                    m_drawing.SetSkinColorId(e.id);
                }
                else {
                    if (!e.resourse.HasParts())
                        continue;

                    for (int j = 0; j < e.resourse.parts.Length; j++)
                    {
                        if (e.sex)
                        {
                            // The slot enum is chosen by the item's own sex flag, not by the sex
                            // argument of DrawBot. Organs and face accessories pass true as the
                            // last argument.
                            m_drawing.DrawPart<BotDrawerDefines.E_Slots_male>(e.resourse.parts[j], 90, 82, 2, 52, 50, e.sex, false, salonMode, e.isOrgan() || e.isFaceAccessoire());
                        }
                        else
                        {
                            m_drawing.DrawPart<BotDrawerDefines.E_Slots>(e.resourse.parts[j], 89, 82, 2, 51, 49, e.sex, false, salonMode, e.isOrgan() || e.isFaceAccessoire());
                        }
                    }
                }
            }
            m_drawing.UpdateSkinColor();
        }

        public void SetOrgansTintColor(Color value)
        {
            m_drawing.SetOrgansTintColor(value);
        }

        public void SetCustomSkinEnabled(bool value)
        {
            m_drawing.SetCustomSkinEnabled(value);
        }

        public void WaitForDrawingEnd(Action<GameObject> callback)
        {
            m_DrawingEndCallback = callback;
        }

        public void CancelWaitForDrawingEnd()
        {
            m_DrawingEndCallback = null;
        }

        public tk2dSprite[] GetAllSprites()
        {
            return m_drawing.GetAllSprites();
        }

        public void Hide()
        {
            if (m_drawing != null)
            {
                m_drawing.HideAll();
            }
        }

        protected tk2dSprite[] GetSpritesForItem(Item item, bool sex)
        {
            List<tk2dSprite> list = new List<tk2dSprite>();
            // Looks up one sprite per resource part, in the male or female slot enum according to
            // the sex argument.
            for (int i = 0; i < item.resourse.parts.Length; i++)
            {
                if (sex)
                {
                    list.Add(m_drawing.GetSprite<BotDrawerDefines.E_Slots_male>(item.resourse.parts[i]));
                }
                else
                {
                    list.Add(m_drawing.GetSprite<BotDrawerDefines.E_Slots>(item.resourse.parts[i]));
                }
            }
            return list.ToArray();
        }

        protected virtual void UpdateBodyParts(bool sex)
        {
            for (int i = 0; i < BotDrawerDefines.bodypartsNames.Length; i++)
            {
                string text = this.GetBodyPartSpriteName(sex, i);
                if (sex)
                {
                    // For male bots the last body-part name is skipped. This matches
                    // GetBodyPartSpriteName, which returns an empty name for that index.
                    if (i < BotDrawerDefines.bodypartsNames.Length - 1)
                    {
                        m_drawing.TurnOnSlot(BotDrawerDefines.bodypartsEnums_m[i]);
                        m_drawing.DrawItem(BotDrawerDefines.bodypartsEnums_m[i], text, sex, false, false, false);
                    }
                }
                else
                {
                    m_drawing.TurnOnSlot(BotDrawerDefines.bodypartsEnums_f[i]);
                    m_drawing.DrawItem(BotDrawerDefines.bodypartsEnums_f[i], text, sex, false, false, false);
                }
            }
        }

        protected virtual string GetBodyPartSpriteName(bool sex, int index)
        {
            string result = string.Empty;
            if (sex)
            {
                if (index < BotDrawerDefines.bodypartsNames.Length - 1)
                {
                    result = "bot_m" + BotDrawerDefines.bodypartsNames[index];
                }
            }
            else
            {
                result = "bot_f" + BotDrawerDefines.bodypartsNames[index];
            }
            return result;
        }

        protected bool isEnabled()
        {
            return enabled;
        }

        /// <summary>
        /// Activates the object before notifying, so listeners see it active. The end callback is
        /// cleared so it fires once per WaitForDrawingEnd.
        /// </summary>
        protected void OnProgressEnd()
        {
            this.gameObject.SetActive(true);
            SaveCalls.Call<ILoadable>(this.onLoaded, this);
            SaveCalls.Call<GameObject>(m_DrawingEndCallback, this.gameObject);
            m_DrawingEndCallback = null;
        }
    }
}
