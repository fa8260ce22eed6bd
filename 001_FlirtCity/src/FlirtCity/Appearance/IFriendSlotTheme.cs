/*
 * Theme contract that supplies the colour array for tinting friend slot frames.
 */
using UnityEngine;

namespace FlirtCity.Appearance
{
    public interface IFriendSlotTheme
    {
        Color[] GetFrameTint();
    }
}
