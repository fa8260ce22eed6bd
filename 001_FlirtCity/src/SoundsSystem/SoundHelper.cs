/*
 * Static shortcuts that forward interaction sounds to the AudioSystem resource singleton, either
 * to play now or to schedule.
 */
using UnityEngine;

namespace SoundsSystem
{
    public static class SoundHelper
    {
        public static void PlayInteractSound(E_InteractEvents interaction)
        {
            ResourceSingletonBehaviour<AudioSystem>.instance.OnInteract(interaction);
        }

        /// <summary>
        /// Below 10 plays the small sound, 10 to 19 the many sound, and 20 or more the MAX sound.
        /// For example, 15 plays the many sound, and a negative score plays the small one.
        /// </summary>
        public static void PlayPointsSound(int scoreAdd)
        {
            E_InteractEvents interaction;
            if (scoreAdd < 10)
			    interaction = E_InteractEvents.Scoring_small_points;
		    else if (scoreAdd < 20)
			    interaction = E_InteractEvents.Scoring_many_points;
		    else
			    interaction = E_InteractEvents.Scoring_MAX_points;

            PlayInteractSound(interaction);
		}

        public static void ScheduleSound(E_InteractEvents sound)
        {
            ResourceSingletonBehaviour<AudioSystem>.instance.ScheduleSound(sound);
        }
    }
}
