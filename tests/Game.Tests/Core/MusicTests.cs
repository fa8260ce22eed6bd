/*
 * Drives the music manager through the shared engine loop and checks its main playlist. The
 * playlist should pick up two clips registered with Resources, put the first on the manager's
 * fading source and fade it in. It should then move on to the second clip, pause, and stop the
 * source.
 */
using SoundsSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
    /// <summary>The music: a playlist plays its clips one after another through a fading source.</summary>
    [Collection("Engine")]
    public class MusicTests
    {
        /// <summary>
        /// Builds a clip with a name and a length in seconds. With both clips at 1 s and trackDelay
        /// at 0.5 s, the switch should come well within the 5 s limit given to RunUntil below.
        /// </summary>
        static AudioClip Clip(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = length;
            return clip;
        }

        [Fact]
        public void PlayListMovesToTheNextTrackAndFadesItIn()
        {
            // Starts from a reset engine loop. xUnit runs the tests of one collection one at a
            // time, so each test here inherits that loop's state in turn.
            EngineLoop.Reset();
            AudioClip first = Clip("main0", 1f), second = Clip("main1", 1f);
            Resources.Add("Music/main0", first);
            Resources.Add("Music/main1", second);
            MusicManager music = ResourceSingletonBehaviour<AudioSystem>.instance.musicManager;
            PlayList list = music.mainPlaylist;
            Assert.Equal(new[] { first, second }, list.clips);
            // Half a second between tracks, set before Play is called.
            list.trackDelay = 0.5f;
            AudioSource source = music.GetComponentsInChildren<FadingAudioSource>()[0].GetComponent<AudioSource>();

            // Play sets IsPlaying at once, but the source only holds the first clip after one
            // engine step.
            list.Play();
            Assert.True(list.IsPlaying);
            EngineLoop.Step();
            Assert.Same(first, source.clip);
            // After half a second of steps the volume is above zero: the fade-in.
            EngineLoop.Step(0.5f);
            Assert.True(source.volume > 0f);

            // The playlist counts fixed time (MusicManager drives it from FixedUpdate).
            bool switched = EngineLoop.RunUntil(() =>
            {
                // The test calls Update itself on each pass. RunUntil returns whether the source
                // reached the second clip within 5 s.
                list.Update();
                return source.clip == second;
            }, 5f);
            Assert.True(switched);
            Assert.True(source.isPlaying);

            // Stop must clear IsPlaying and also halt the AudioSource underneath.
            list.Pause();
            Assert.True(list.IsPaused);
            list.Stop();
            Assert.False(list.IsPlaying);
            Assert.False(source.isPlaying);
        }
    }
}
