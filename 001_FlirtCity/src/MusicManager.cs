/*
 * Drives background music through two playlists, each given its own FadingAudioSource child routed
 * to the mixer group passed to Init. Music starts only on the first City scene load after Init, in
 * FinishInitialization. Later scene loads switch to the show playlist in the Show scene when it
 * has clips, and to the main playlist otherwise. The active playlist is advanced in FixedUpdate,
 * and the music setting's change event starts or stops it.
 */
using Core;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioListener))]
public class MusicManager : MonoBehaviour
{
	#region public fields
	public PlayList mainPlaylist;
	public PlayList showPlaylist;
	public FadingAudioSource audioSourcePrefab;
	#endregion

	#region fields
	private PlayList _activePlaylist;
	private bool _inited;

	private const int WINDOW_ID = 1;

	private int _buttonsHeight;
	private int _buttonsMinWidth;
	#endregion

	#region mono methods
	public void Init(UnityEngine.Audio.AudioMixerGroup audioMixerGroup)
    {
		FadingAudioSource asource1 = GameObjectUtils.AddChild<FadingAudioSource>(gameObject, audioSourcePrefab, true, false);
		FadingAudioSource asource2 = GameObjectUtils.AddChild<FadingAudioSource>(gameObject, audioSourcePrefab, true, false);

		Singleton<SceneTeleporter>.instance.OnSceneLoaded += OnSceneLoaded;

		//force init
		mainPlaylist.Init(asource1);
		showPlaylist.Init(asource2);
		// Set here so Reset, Pause, Continue and StopMusic have a playlist before initialization
		// finishes.
		_activePlaylist = mainPlaylist;

        AudioSource source1 = asource1.GetComponent<AudioSource>();
        AudioSource source2 = asource2.GetComponent<AudioSource>();
        source1.outputAudioMixerGroup = audioMixerGroup;
        source2.outputAudioMixerGroup = audioMixerGroup;
    }
	
	void FixedUpdate()
	{
		// PlayList counts time with fixedDeltaTime, so it must be advanced from FixedUpdate and
		// not from Update.
		if(_inited)
		{
			_activePlaylist.Update();		
		}
	}
	#endregion
	
	#region public methods

	public void Reset()
	{
		if(_activePlaylist != null)
		{
			_activePlaylist.Stop();
		}
	}
	
	public void Pause()
	{
		if(_activePlaylist != null)
		{
			_activePlaylist.Pause();
		}
	}
	
	public void Continue()
	{
		if(Settings.musicEnabled && _activePlaylist != null)
		{
			_activePlaylist.Continue();
		}
	}
	#endregion
	
	#region private methods		
	private void FinishInitialization()
	{
		_inited = true;

		SwitchPlayList(mainPlaylist);

		Settings.OnSoundChanged += OnSoundChanged;
		
		// Applies the current music setting once right away instead of waiting for the first
		// change.
		OnSoundChanged();
	}
	
	public void StopMusic()
	{
		_activePlaylist.Stop();
	}

	private void OnSceneLoaded()
	{
		if(_inited)
		{
			if(Singleton<SceneTeleporter>.instance.IsCurrentScene(SceneData.E_Name.Show))
			{
				if(showPlaylist.clips.Length > 0)
				{
					SwitchPlayList(showPlaylist);
				}
			}
			else
			{
				SwitchPlayList(mainPlaylist);
			}
		}
		else if(Singleton<SceneTeleporter>.instance.IsCurrentScene(SceneData.E_Name.City))
		{
			FinishInitialization();
		}
	}

	private void OnSoundChanged()
	{
		if(Settings.musicEnabled)
		{
			if(!_activePlaylist.IsPlaying)
			{
				_activePlaylist.Play();		
			}
		}
		else
		{
			if(_activePlaylist.IsPlaying)
			{
				_activePlaylist.Stop();
			}
		}
	}
	
	/// <summary>
	/// Does nothing while music is disabled. Otherwise the old playlist is paused and the new one
	/// resumes where it left off if it was paused, or starts from its current index. For example,
	/// leaving Show and returning resumes the show track.
	/// </summary>
	private void SwitchPlayList(PlayList a_playlist)
	{
		if(Settings.musicEnabled)
		{
			if(_activePlaylist == null)
			{
				_activePlaylist = a_playlist;
			}
			
			if(_activePlaylist != a_playlist)
			{
				if(_activePlaylist.IsPlaying)
				{
					_activePlaylist.Pause();
				}

				_activePlaylist = a_playlist;

				if(_activePlaylist.IsPaused)
				{
					_activePlaylist.Continue();
				}
				else
				{
   					_activePlaylist.Play();
				}
			}
			else if(!_activePlaylist.IsPlaying)
			{								
				_activePlaylist.Play();
			}
		}
	}

	/// <summary>
	/// Stops the current playlist and rewinds the new one to its first clip. An empty clip name
	/// plays index 0; an unknown name plays nothing.
	/// </summary>
	private void ForcePlayList(PlayList a_playlist, string a_clipName = "")
	{
		if(_activePlaylist != null)
		{
			_activePlaylist.Stop();
		}
		
		_activePlaylist = a_playlist;
		_activePlaylist.Reset();
		
		if(Settings.musicEnabled)
		{
			_activePlaylist.Play(a_clipName);
		}
	}
	#endregion
}
