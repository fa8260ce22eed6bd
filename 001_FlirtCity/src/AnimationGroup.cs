/*
 * Abstract contract for an animation set: start one with a completion callback, then pause,
 * resume, tick or stop all.
 */
using System;
using UnityEngine;

public abstract class AnimationGroup
{
	public abstract void PlayAnimation(UnityEngine.Object animationObj, Action callback);

	public abstract void PauseAll();

	public abstract void ContinueAll();

	public abstract void Update();

	public abstract void StopAll();
}
