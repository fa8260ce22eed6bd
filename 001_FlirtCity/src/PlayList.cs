/*
 * Plays an ordered list of clips through one FadingAudioSource and times each track itself. Update
 * adds fixedDeltaTime and, once a clip's length has passed, waits trackDelay seconds on the shared
 * Timer before starting the next clip. Pause and Stop cancel that timer, while Continue re-arms it
 * or, mid-track, fades the current clip back in. Init must be called before Play or Stop.
 */
using UnityEngine;
using System;
using Core;

[Serializable]
public class PlayList
{
	#region public fields
	public AudioClip[] clips;
	public bool loop = true;
	/// <summary>
	/// Seconds of silence between the end of one clip and the start of the next.
	/// </summary>
	public float trackDelay = 30f;
	#endregion
	
	#region fields
	private FadingAudioSource _audiosource;
	private float _curentLength;
	
	private float _time;
	private int _index;

	private bool _isPlaying;
	private bool _isPaused;
	private bool _isWaiting;

	/// <summary>
	/// Continue fades the clip back in only if less than this share has played. On a 120 s clip,
	/// resuming at 100 s (0.83) fades in, but at 110 s (0.92) it does not.
	/// </summary>
	private const float FINISH_TIME_LIMIT = 0.9f;
	#endregion

	#region getters / setters
	public bool IsPlaying
	{
		get { return _isPlaying; }
	}

	public bool IsPaused
	{
		get { return _isPaused; }
	}
	#endregion
	
	#region public methods
	public void Init(FadingAudioSource a_audiosource)
	{
		_audiosource = a_audiosource;		
	}
	
	public void Play()
	{ 
		Play(string.Empty);
	}
	
	public void Play(string a_name)
	{	
		// Cancels a pending delayed start, so a manual Play is not followed by a second start of
		// the next clip.
		if(_isWaiting)
		{
			Singleton<Timer>.instance.Remove(StartNextClip);
			_isWaiting = false;
		}
		
		if(clips.Length == 0)
		{
			return;
		}

		// An empty name plays the current index, wrapping to 0 once it has run past the end. A
		// name matching no clip leaves the state unchanged.
		if(a_name == string.Empty)
		{
			if(_index >= clips.Length)
			{
				_index = 0;
			}
			_isPlaying = true;
			_curentLength = clips[_index].length;
			_time = 0;
			_audiosource.Fade(clips[_index], 1, loop: false);
		}
		else
		{
			for(int i = 0; i < clips.Length; ++i)
			{
				if(clips[i].name == a_name)
				{
					_isPlaying = true;
					_index = i;		
					_curentLength = clips[_index].length;
					_time = 0;
					_audiosource.Fade(clips[_index], 1, loop: false);
					return;
				}
			}
		}
	}

	public void Update()
	{
		if(!_isPlaying)
		{
			return;
		}
		
		if(_isWaiting)
		{
			return;
		}
		
		if(_isPaused)
		{
			return;
		}
		
		// Uses fixedDeltaTime, so this counts correctly only when called once per FixedUpdate.
		_time += Time.fixedDeltaTime;
		
		if(_time >= _curentLength)
		{
			ToNextClip();
		}	
	}
	
	private void ToNextClip()
	{
		_isWaiting = true;
		Singleton<Timer>.instance.AddDelayCall(StartNextClip, trackDelay);
	}
	
	private void StartNextClip()
	{
		_time = 0;
		_isWaiting = false;
		_index ++;
		
		// Without loop, playback stops after the last clip and the index stays past the end until
		// Reset or the next Play.
		if(_index >= clips.Length)
		{
			if(loop)
			{
				_index = 0;
			}
			else
			{
				_isPlaying = false;
			}
		}
		
		if(_isPlaying)
		{
			Play();
		}
	}
	
	public void Stop()
	{
		Singleton<Timer>.instance.Remove(StartNextClip);
		_isWaiting = false;
		_audiosource.Stop();
		_isPlaying = false;
	}
	
	public void Continue()
	{
		_isPaused = false;
		Singleton<Timer>.instance.Remove(StartNextClip);
		if(_isWaiting)
		{
			// While waiting between tracks, resuming restarts the full trackDelay rather than the
			// time remaining.
			Singleton<Timer>.instance.AddDelayCall(StartNextClip, trackDelay);
		}
		else
		{
			if(_time/_curentLength < FINISH_TIME_LIMIT) 
			{
				_audiosource.Fade(_audiosource.Clip, 1, loop: false);
			}
		}
	}

	public void Pause()
	{
		_isPaused = true;
		_audiosource.Pause();
		Singleton<Timer>.instance.Remove(StartNextClip);
	}

	/// <summary>
	/// Only rewinds the index; playback state and any pending timer are untouched.
	/// </summary>
	public void Reset()
	{
		_index = 0;
	}
	#endregion
}
