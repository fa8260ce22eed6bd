/*
 * Draws a furniture item as tk2d sprite children, one for each part in the item's resource. Each
 * part is placed at its offset, with a depth taken from its numeric name. Draw clears earlier
 * children first. DrawExample sets a flag that darkens the parts, and Draw clears it afterwards.
 * Each time CollectionManager reports a part image drawn, OnDrawEnd raises OnDrawFinished.
 */
using UnityEngine;

namespace House.DrawerSystem
{
    public class HouseItemDrawer : HouseSlotDrawer
    {
        public tk2dSprite spritePrefab;

        public override event System.Action OnDrawFinished;

        const float PART_DEPTH_STEP = -0.01f;
        const float EXAMPLE_COLOR_DECREASE_COEF = 0.4f;

        bool mExampleMode;

        public override void Init()
        {
        }

        /// <example>
        /// {"id":20,"parts":[{"name":"0","offset_x":24.9343509674072,"offset_y":-27.9999980926514,"clip":"17_0"}]}
        /// </example>
        public override void Draw(Furniture item)
        {
            GameObjectUtils.ClearChildren(gameObject);

            // With no parts, an exception is logged, nothing is drawn, and the example flag is
            // still cleared below.
            if (item.resourse.parts == null)
            {
                Debug.LogException(new System.Exception("item doesn't have parts. id:" + item.id));
            }
            else
            {
                for (int i = 0; i < item.resourse.parts.Length; i++)
                {
                    DrawPart(item.resourse.parts[i]);
                }
            }

            // Clearing the flag makes a later plain Draw show normal colours.
            mExampleMode = false;
        }

        public void DrawExample(Furniture item)
        {
            mExampleMode = true;
            Draw(item);
        }

        private void DrawPart(ItemPartInfo itemPart)
        {
            // Parts are expected to be HouseItemPartInfo; otherwise the as cast yields null.
            HouseItemPartInfo part = itemPart as HouseItemPartInfo;
            var spriteInst = GameObjectUtils.AddChild<tk2dSprite>(gameObject, spritePrefab, true, true);
            // The name must parse as an integer, or int.Parse throws. For example, "2" gives z = 2
            // × -0.01 = -0.02, so higher-numbered parts get lower z.
            int partDepth = int.Parse(part.name);
            spriteInst.transform.localPosition = new Vector3(part.offsetX, part.offsetY, partDepth * PART_DEPTH_STEP);
            if (mExampleMode)
            {
                // Each channel, alpha included, drops by 0.4, so a white sprite becomes (0.6, 0.6,
                // 0.6, 0.6).
                spriteInst.color = new Color(spriteInst.color.r - EXAMPLE_COLOR_DECREASE_COEF, spriteInst.color.g - EXAMPLE_COLOR_DECREASE_COEF, spriteInst.color.b - EXAMPLE_COLOR_DECREASE_COEF, spriteInst.color.a - EXAMPLE_COLOR_DECREASE_COEF);
            }
            CollectionManager.DrawImage(spriteInst, part.clip, OnDrawEnd, false);
        }

        void OnDrawEnd(tk2dBaseSprite sprite)
        {
            if (OnDrawFinished != null)
            {
                OnDrawFinished();
            }
        }

        public override void Reset()
        {
            GameObjectUtils.ClearChildren(gameObject);
        }
    }
}
