/*
 * Base for sound managers that own one non-looping AudioSource on a child object created in Init
 * and routed to the given mixer group. Play assigns the clip and restarts the source, so each new
 * sound cuts off the last. Init must run before Play, Stop or GetCurrentClip.
 */
using UnityEngine;

namespace SoundsSystem
{
    public abstract class SoundManager : MonoBehaviour
    {
        private AudioSource _audioSource;

        public virtual void Init(UnityEngine.Audio.AudioMixerGroup audioMixerGroup)
        {
            GameObject child = new GameObject();
            child.transform.SetParent(this.transform);

            _audioSource = child.AddComponent<AudioSource>();
            _audioSource.playOnAwake = false;
            _audioSource.loop = false;
            _audioSource.outputAudioMixerGroup = audioMixerGroup;
        }

        protected virtual void Play(AudioClip clip)
        {
            _audioSource.clip = clip;
            _audioSource.Play();
        }

        protected void Stop()
        {
            _audioSource.Stop();
        }

        void OnDestroy()
        {
            clear();
        }

        /// <summary>
        /// Hook called from OnDestroy; subclasses override it to release what they hold.
        /// </summary>
        protected virtual void clear() { }

        /// <summary>
        /// Returns null whenever the source is silent, even if a clip is still assigned.
        /// </summary>
        protected AudioClip GetCurrentClip()
        {
            if (_audioSource.isPlaying)
                return _audioSource.clip;

            return null;
        }
    }
}
