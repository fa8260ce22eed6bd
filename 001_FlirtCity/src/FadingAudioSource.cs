/*
 * Cross-fades a single AudioSource between clips. Fade stores the next clip, then either starts a
 * fade-out or switches at once. Update lowers the volume by FadeSpeed per second until it reaches
 * FadeOutThreshold, swaps in the stored clip, and raises the volume until it reaches that clip's
 * target. Enabling and disabling the component also enables the AudioSource and starts or stops
 * playback.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class FadingAudioSource : MonoBehaviour
{
	 public enum FadeState
	{
		None,
		FadingOut,
		FadingIn
	}

	#region public fields
	public float FadeOutThreshold = 0.05f;
	/// <summary>
	/// Volume change per second, since Update scales it by deltaTime. At 0.05, fading out from 1 to
	/// the 0.05 threshold takes about 19 s.
	/// </summary>
	public float FadeSpeed = 0.05f;
	#endregion

	#region fields
	private AudioSource audioSource;
	private FadeState fadeState = FadeState.None;
	
	private AudioClip nextClip;
	private bool nextClipLoop;
	private float nextClipVolume;
	#endregion

	#region getters
	public AudioClip Clip
	{
		get{ return audioSource.clip; }
	}

	public bool IsPlaying
	{
		get{ return audioSource.isPlaying; }
	}

	public bool Loop
	{
		get{ return audioSource.loop; }
	}

	public float Volume
	{
		get{ return audioSource.volume; }
	}
	#endregion

	#region public methods

	/// <summary>
	/// Fades the source out and fades the next one.
	/// </summary>
	/// <param name="clip">Next clip to Play.</param>
	/// <param name="volume">Next clip volume.</param>
	/// <param name="loop">Whether or not the next clip should loop.</param>
	public void Fade(AudioClip clip, float volume, bool loop)
	{
		if(clip == null)
		{
			return;
		}
		
		nextClip = clip;
		nextClipVolume = volume;
		nextClipLoop = loop;
		
		// A fade-out is needed only when something is audible; otherwise the new clip is swapped
		// in at once.
		if(audioSource.enabled)
		{
			if(IsPlaying)
			{
				fadeState = FadeState.FadingOut;
			}
			else
			{
				FadeToNextClip();
			}
		}
		else
		{
			FadeToNextClip();
		}
	}
	
	public void Play()
	{
		// Volume climbs toward nextClipVolume, which stays 0 until the first Fade, so a Play
		// before any Fade stays silent.
		fadeState = FadeState.FadingIn;
		audioSource.Play();
	}
	
	public void Pause()
	{
		audioSource.Pause();
	}
	
	public void Stop()
	{
		audioSource.Stop();
		fadeState = FadeState.None;
	}
	#endregion
	
	#region private methods

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();

		//to be sure no loud sounds right from start
		audioSource.volume = 0;
	}
	
	private void FadeToNextClip()
	{
		// Restarting from zero makes every new clip fade in from silence.
		audioSource.volume = 0;
		audioSource.clip = nextClip;
		audioSource.loop = nextClipLoop;
		fadeState = FadingAudioSource.FadeState.FadingIn;
		// When disabled, the clip is only stored; OnEnable later starts it through Play.
		if (audioSource.enabled)
		{
			audioSource.Play();
		}
	}
	
	private void OnDisable()
	{
		audioSource.enabled = false;
		Stop();
	}
	
	private void OnEnable()
	{
		audioSource.enabled = true;
		Play();
	}
	
	private void Update()
	{
		if(!audioSource.enabled)
		{
			return;
		}

		if(fadeState == FadeState.FadingOut)
		{
			if(audioSource.volume > FadeOutThreshold)
			{
				audioSource.volume -= FadeSpeed * Time.deltaTime;
			}
			else
			{
				//faded out
				FadeToNextClip();
			}
		}
		else if(fadeState == FadeState.FadingIn)
		{
			if(audioSource.volume < nextClipVolume)
			{
				audioSource.volume += FadeSpeed * Time.deltaTime;
			}
			else
			{
				//faded in
				fadeState = FadeState.None;
			}
		}
	}
	#endregion
}
