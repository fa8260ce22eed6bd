using UnityEngine;
using UnityEngine.Audio;

namespace SoundsSystem
{
	/// <summary>
	/// The game's sound: the music (MusicManager and its playlists) and the interaction sounds
	/// (InteractSoundManager). It lives for the whole game (Resources/AudioSystem when that prefab
	/// exists). Parts missing from the prefab are made plainly: the main playlist takes the clips
	/// Resources/Music/main0, main1, ... and the show playlist Resources/Music/show0, ....
	/// </summary>
	public class AudioSystem : ResourceSingletonBehaviour<AudioSystem>, IDataContainer
	{
		private const int MAX_TRACKS = 8;

		public MusicManager musicManager;
		public InteractSoundManager interactSoundManager;
		public AudioMixerGroup musicMixerGroup;
		public AudioMixerGroup soundsMixerGroup;

		protected override void init()
		{
			if (interactSoundManager == null)
			{
				interactSoundManager = CreateChild("InteractSounds").AddComponent<InteractSoundManager>();
			}
			interactSoundManager.Init(soundsMixerGroup);

			if (musicManager == null)
			{
				musicManager = CreateMusicManager();
			}
			musicManager.Init(musicMixerGroup);
		}

		public void OnInteract(E_InteractEvents interactEvent)
		{
			interactSoundManager.OnInteract(interactEvent);
		}

		/// <summary>
		/// Plays the sound once the City scene is current.
		/// </summary>
		public void ScheduleSound(E_InteractEvents sound)
		{
			interactSoundManager.ScheduleSound(sound);
		}

		public void StopMusic()
		{
			musicManager.StopMusic();
		}

		/// <summary>
		/// The game restarts: the music stops.
		/// </summary>
		public void Reset()
		{
			musicManager.Reset();
		}

		private GameObject CreateChild(string childName)
		{
			GameObject go = new GameObject(childName);
			go.transform.parent = transform;
			return go;
		}

		private MusicManager CreateMusicManager()
		{
			GameObject go = CreateChild("Music");
			go.AddComponent<AudioSource>();
			go.AddComponent<AudioListener>();
			MusicManager manager = go.AddComponent<MusicManager>();
			manager.mainPlaylist = new PlayList { clips = LoadClips("Music/main") };
			manager.showPlaylist = new PlayList { clips = LoadClips("Music/show") };

			GameObject sourcePrefab = CreateChild("FadingAudioSource");
			sourcePrefab.SetActive(false);
			sourcePrefab.AddComponent<AudioSource>();
			manager.audioSourcePrefab = sourcePrefab.AddComponent<FadingAudioSource>();
			return manager;
		}

		private static AudioClip[] LoadClips(string prefix)
		{
			var clips = new System.Collections.Generic.List<AudioClip>();
			for (int i = 0; i < MAX_TRACKS; i++)
			{
				AudioClip clip = Resources.Load(prefix + i) as AudioClip;
				if (clip == null) break;
				clips.Add(clip);
			}
			return clips.ToArray();
		}
	}
}
