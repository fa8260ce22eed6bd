/*
 * Contract for cheat animations: start for a player, terminate early, report the end via AnimEnd.
 */
using UnityEngine;
using Holders;

namespace Show.View.Main.Animations
{
    public abstract class CheatAnimation : BaseShowAnimation
    {
        public abstract void StartAnimation(int userId);
        public abstract void Terminate();
    }
}
