/*
 * Fills an achievement row with a name, description and icon from achievement data and player
 * progress. SetData stores the inputs and calls UpdateData, which subclasses override to set up
 * their own state before calling the base.
 */
using UnityEngine;

namespace winSystem
{
    public class AchievementSlot : MonoBehaviour
    {
        public UILabel nameLabel;
        public UILabel descriptionLabel;

        public GameObject iconContainer;
        public AchievementIconView iconPrefab;

        protected Achievements.Data m_Data;
        protected AchievementsProgress m_Progress;

        private AchievementIconView _icon; //cache icon to avoid multiple instantiations
        private bool m_Sex;
        
        public virtual void SetData(Achievements.Data aAchivementData, AchievementsProgress aAchievementsProgress, bool aSex)
        {
            m_Data = aAchivementData;
            m_Progress = aAchievementsProgress;
            m_Sex = aSex;

            UpdateData(false);
        }

        /// <summary>
        /// A negative level means the level is read from progress, and a subclass can pass its own
        /// level to skip that lookup.
        /// </summary>
        protected virtual void UpdateData(bool showStarAnimation, int achievementLevel = -1)
        {
            // The sex flag picks the name: true uses mname, false uses fname.
            nameLabel.text = m_Sex ? m_Data.mname : m_Data.fname;
            descriptionLabel.text = m_Data.description;


            if (achievementLevel < 0)
            {
                achievementLevel = m_Progress.GetAchievementLevel(m_Data.id);
            }

            if (_icon == null)
            {
                _icon = GameObjectUtils.AddChild<AchievementIconView>(iconContainer, iconPrefab, true, true);
            }
            _icon.ShowIcon(m_Data.id, achievementLevel, false, showStarAnimation);
        }
    }
}
