/*
 * Plays the show's opening Animation and reports its end through AnimEnd. With no Animation
 * assigned, Play ends at once so listeners still proceed. Stop ends early and reports the end,
 * while Terminate stops without reporting it.
 */
using UnityEngine;

namespace Show.View.Main.Animations
{
    public class MainShowStartAnimation : BaseShowAnimation
    {
        public Animation startAnimation;

        public void Play()
        {
            if (startAnimation == null)
            {
                AnimEnd();
            }
            else
            {
                startAnimation.Play();
            }
        }

        public void Stop()
        {
            if (startAnimation != null)
            {
                startAnimation.Stop();
                AnimEnd();
            }
        }

        public void Terminate()
        {
            if (startAnimation != null)
            {
                startAnimation.Stop();
            }
        }
    }
}
