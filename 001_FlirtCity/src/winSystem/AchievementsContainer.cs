/*
 * Lists every visible achievement for a player in a grid, with those holding a waiting reward
 * first. Slot objects are kept between calls. Existing slots are reused by position, new ones are
 * made through createSlot when the list runs out, and leftovers are hidden, so the slot count only
 * grows. Subclasses choose the slot type by overriding createSlot.
 */
using UnityEngine;
using System.Collections.Generic;

namespace winSystem
{
    public class AchievementsContainer : MonoBehaviour
    {
        public UIGrid grid;
        public AchievementSlot prefab;

        protected Player m_Player;

        private List<AchievementSlot> m_Slots;

        public void UpdateData(Player aPlayer)
        {
            m_Player = aPlayer;
            if (m_Slots == null)
            {
                m_Slots = new List<AchievementSlot>();
            }

            int index = 0;

            //Move visible achievements to separate list
            List<Achievements.Data> achievementsToShow = new List<Achievements.Data>();
            foreach (Achievements.Data data in Achievements.instance.IterateAllAchievements())
            {
                if (data.visible)
                {
                    achievementsToShow.Add(data);
                }
            }

            //Sort by "reward state"
            AchievementsProgress progress = m_Player.achievements;
            // Comparing b's flag against a's gives descending order, so true comes before false.
            // List.Sort is not stable, so the order inside each group may differ from iteration
            // order.
            achievementsToShow.Sort(
                new System.Comparison<Achievements.Data>
                (
                    delegate (Achievements.Data a, Achievements.Data b)
                    {
                        bool hasReward = progress.HasReward(a.id);
                        return progress.HasReward(b.id).CompareTo(hasReward);
                    }
                )
            );

            //Fill slots
            foreach (Achievements.Data data in achievementsToShow)
            {
                AchievementSlot slot;
                if (index == m_Slots.Count)
                {
                    slot = createSlot();
                    m_Slots.Add(slot);
                }
                else
                {
                    slot = m_Slots[index];
                    slot.gameObject.SetActive(true);
                }

                slot.SetData(data, progress, m_Player.sex);

                index++;
            }

            //Disable rest of them
            for (int i = index; i < m_Slots.Count; i++)
            {
                // Slots past the last shown achievement stay alive but inactive for the next call.
                m_Slots[i].gameObject.SetActive(false);
            }

            grid.Reposition();
        }

        protected virtual AchievementSlot createSlot()
        {
            return GameObjectUtils.AddChild<AchievementSlot>(grid.gameObject, prefab, true, false);
        }
    }
}
