/*
 * Maps each E_InteractEvents value to a clip loaded from Resources and plays it on the base
 * class's single AudioSource. Events without a clip are ignored, as are all events while sounds
 * are disabled in Settings. Scheduled sounds go through an EventSounds object that is created in
 * Init but initialized only on first use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SoundsSystem
{
    public class InteractSoundManager : SoundManager
    {
        #region Fields
        private EventSounds mEventSounds;
        private bool mEventSoundsInited;
	    private Dictionary <E_InteractEvents , AudioClip> mInteractHandlers;
        #endregion

        #region Initialization
        public override void Init(UnityEngine.Audio.AudioMixerGroup audioMixerGroup)
        {
            base.Init(audioMixerGroup);
            mEventSounds = new EventSounds();

            mInteractHandlers = new Dictionary<E_InteractEvents, AudioClip>();
            
            string[] enumKeys = System.Enum.GetNames (typeof (E_InteractEvents));
            for(int key = 0; key < enumKeys.Length; key++)
            {
                // Each enum name maps to a resource path, e.g. a value named X loads "Sounds/X";
                // names with no matching clip get no entry.
                AudioClip curClip = Resources.Load("Sounds/" + enumKeys[key]) as AudioClip;
                if (curClip != null)
                    mInteractHandlers.Add((E_InteractEvents)System.Enum.Parse(typeof (E_InteractEvents), enumKeys[key]), curClip);
            }
        }
	    #endregion
	
	    #region Logic
	    public void OnInteract(E_InteractEvents interactEvent)
        {
		    if(!Settings.soundsEnabled)
			    return;
		
		    AudioClip clip = null;
            if (mInteractHandlers.TryGetValue(interactEvent, out clip))
            {
                // The base class has one source, so a new interaction sound cuts off any that is
                // still playing.
                Play(clip);
            }
	    }

        public void ScheduleSound(E_InteractEvents sound)
        {
            // EventSounds registers with GameModel, so it starts on first use rather than in Init,
            // which runs while GameModel is being built.
            if (!mEventSoundsInited)
            {
                mEventSoundsInited = true;
                mEventSounds.Init();
            }
            mEventSounds.ScheduleSound(sound);
        }
        #endregion
	}
}
