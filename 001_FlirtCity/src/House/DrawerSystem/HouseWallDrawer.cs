/*
 * Draws a wall as a two-colour gradient on its own material, plus an optional tinted pattern
 * sprite. Init must run before Draw or Reset, because both write to the material copy it creates.
 * Draw accepts only Wall items and sets the top and bottom colours. It then either hides the
 * pattern or requests its image. OnDrawFinished is raised only when a pattern image arrives, not
 * when there is no pattern. Reset cancels a pending pattern request and restores white and red
 * colours.
 */
using UnityEngine;

namespace House.DrawerSystem
{
    public class HouseWallDrawer : HouseSlotDrawer
    {
        public MeshRenderer meshRenderer;
        public tk2dBaseSprite patternSprite;

        public override event System.Action OnDrawFinished;

        Material materialInstance;

        public override void Init()
        {
            // The copy replaces the shared material on this renderer only, so colour changes stay
            // off other renderers using the original.
            materialInstance = new Material(meshRenderer.sharedMaterial);
            meshRenderer.sharedMaterial = materialInstance;
        }

        /// <example>
        /// {"id":2102,"top_color":[253,197,113],"bottom_color":[201,108,9],"pattern_name":"4","pattern_color":[137,64,36]}
        /// </example>
        public override void Draw(Furniture item)
        {
            Wall wall = item as Wall;

            if (wall == null)
            {
                Debug.LogException(new System.Exception("Item is not a wall" + item.id));
                return;
            }

            materialInstance.SetColor("_TopColor", ToColor(wall.topColor));
            materialInstance.SetColor("_BottomColor", ToColor(wall.bottomColor));
            
            // An empty or zero pattern name means the wall has no pattern.
            if (StringUtils.IsEmptyOrZero(wall.patternName))
            {
                patternSprite.gameObject.SetActive(false);
            } else
            {
                CollectionManager.DrawImage(patternSprite, wall.patternName, OnDrawEnd, false);
                // The tint is set right away; the sprite stays inactive until OnDrawEnd activates
                // it.
                patternSprite.color = ToColor(wall.patternColor);
            }
        }

        /// <summary>
        /// Color takes 0 to 1 floats, so 0 to 255 colour values are scaled down; 253 becomes about
        /// 0.99.
        /// </summary>
        static Color ToColor(float[] rgb)
        {
            // rgb needs at least three entries; alpha is left at 1.
            return new Color(rgb[0] / 255f, rgb[1] / 255f, rgb[2] / 255f);
        }

        void OnDrawEnd(tk2dBaseSprite sprite)
        {
            sprite.gameObject.SetActive(true);

            if (OnDrawFinished != null)
            {
                OnDrawFinished();
            }
        }

        public override void Reset()
        {
            // Any pending pattern image request is cancelled before the sprite is hidden.
            CollectionManager.CancelSprite(patternSprite);
            patternSprite.gameObject.SetActive(false);

            materialInstance.SetColor("_TopColor", Color.white);
            materialInstance.SetColor("_BottomColor", Color.red);
        }
    }
}
