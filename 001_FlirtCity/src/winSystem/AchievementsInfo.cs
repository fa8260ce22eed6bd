/*
 * Holds a request to open the achievements window for a player, flagged when that player is the
 * current user. Since isSingle is true, any two such requests count as equal whatever the player,
 * and as a non-urgent request its priority is 10016.
 */
using UnityEngine;
using winSystem;

namespace winSystem
{
    using EType = BaseWindow.EType;

    public class AchievementsInfo : BaseWindowInfo
    {
        public AchievementsInfo(Player aPlayer, bool aCurrentUser)
        {
            player = aPlayer;
            isCurrentUser = aCurrentUser;
        }

        public override EType windowType { get { return EType.Achievements; } }

        protected override bool isSingle { get { return true; } }

        public override bool isUrgent { get { return false; } }

        public Player player { get; private set; }

        public bool isCurrentUser { get; private set; }
    }
}
