/*
 * Draws an achievement icon sprite for an id and level and shows up to four star views under it,
 * one lit per reached level. Stars are created on first need and then reused, so one view can be
 * redrawn for a different achievement or level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AchievementIconView : MonoBehaviour
{
    public tk2dSprite iconSprite;
    public UIGrid starsContainer;
    public AchievementStar starPrefab;

    private List<AchievementStar> mStars;

    /// <summary>
    /// Set by the sprite load callback, and left unchanged when no sprite name is found for the id
    /// and level.
    /// </summary>
    public bool loaded {get;private set;}

    public void ShowIcon(int id, int level, bool dontUnload, bool showProgressAnimation)
    {
        if (mStars == null)
        {
            mStars = new List<AchievementStar>();
        }

        string spriteName = AchievementsIcons.GetSpriteName(id, level);
        if(!string.IsNullOrEmpty(spriteName))
        {
            CollectionManager.DrawImage(iconSprite, spriteName, OnSpriteLoaded, dontUnload);
        }

        // Stars below level are shown and the rest hidden, and only index level-1 may animate:
        // level 2 lights stars 0 and 1 and animates star 1.
        for(int i=0; i<4; i++)
        {
            if(i >= mStars.Count)
            {
                mStars.Add(GameObjectUtils.AddChild<AchievementStar>(starsContainer.gameObject, starPrefab, false, false));
            }

            if(i < level)
            {
                mStars[i].Show(showProgressAnimation && i==level-1);
            }
            else
            {
                mStars[i].Hide();
            }
        }

        starsContainer.Reposition();
    }

    private void OnSpriteLoaded(tk2dBaseSprite sprite)
    {
        // True only when the loaded sprite's name matches the icon sprite's name.
        loaded = this.iconSprite.name == sprite.name;
    }
}
