using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Plays legacy Animation components as one group: each runs its default clip, and its callback
/// fires on the frame after it stops playing. The group can be paused and resumed together.
/// </summary>
public class tk2dAnimationGroup : AnimationGroup
{
	private class Entry
	{
		public Animation animation;
		public Action callback;
	}

	private readonly List<Entry> mPlaying = new List<Entry>();
	private bool mPaused;

	public override void PlayAnimation(Object animationObj, Action callback)
	{
		Animation anim = animationObj as Animation;
		if (anim == null)
		{
			GameObject go = animationObj as GameObject;
			if (go != null) anim = go.GetComponent<Animation>();
		}
		if (anim == null)
		{
			SaveCalls.Call(callback);
			return;
		}
		mPlaying.RemoveAll(e => e.animation == anim);
		anim.Play();
		anim.enabled = !mPaused;
		mPlaying.Add(new Entry { animation = anim, callback = callback });
	}

	public override void PauseAll()
	{
		mPaused = true;
		foreach (Entry e in mPlaying) if (e.animation != null) e.animation.enabled = false;
	}

	public override void ContinueAll()
	{
		mPaused = false;
		foreach (Entry e in mPlaying) if (e.animation != null) e.animation.enabled = true;
	}

	public override void Update()
	{
		if (mPaused) return;
		for (int i = mPlaying.Count - 1; i >= 0; i--)
		{
			Entry e = mPlaying[i];
			if (e.animation == null || !e.animation.isPlaying)
			{
				mPlaying.RemoveAt(i);
				SaveCalls.Call(e.callback);
			}
		}
	}

	public override void StopAll()
	{
		foreach (Entry e in mPlaying) if (e.animation != null) e.animation.Stop();
		mPlaying.Clear();
	}
}
