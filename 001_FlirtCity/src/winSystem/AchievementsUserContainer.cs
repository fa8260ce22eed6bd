/*
 * Creates slots as AchievementUserSlot, and the as cast yields null for any other slot type.
 */
using UnityEngine;

namespace winSystem
{
    public class AchievementsUserContainer : AchievementsContainer
    {
        protected override AchievementSlot createSlot()
        {
            AchievementUserSlot slot = base.createSlot() as AchievementUserSlot;

            return slot;
        }
    }
}
