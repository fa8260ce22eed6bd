/*
 * Turns one achievement star on or off and can play a reveal animation with a spawned effect. Show
 * and Hide both stop the running animation first. The non-animated paths reset the listed
 * transforms through TransformUtils.Reset, so a cut animation leaves no half-moved parts.
 */
using UnityEngine;

/// <summary>
/// Script for managing AchievementStar,
/// 
/// This script can turn on/off star using fxAnimation.
/// </summary>
public class AchievementStar : BaseFXManager
{
	public Animation fxAnimation;
	public GameObject fxRoot;
	public GameObject fxPrefab;

	public Transform[] animationResetTransforms;

	private GameObject mFxInstance;

	public void Show(bool withAnimation)
	{
		fxAnimation.Stop();
		fxRoot.SetActive(true);

		if(withAnimation)
		{
			// The effect is made at most once per star and only when animations are enabled, but
			// the animation plays either way.
			if(Settings.animationsEnabled && mFxInstance == null)
			{
				mFxInstance = GameObjectUtils.AddChild(fxRoot, fxPrefab, true, true);
				NormalizeName(mFxInstance);
			}
			fxAnimation.Play();
		}
		else
		{
			if(mFxInstance != null)
			{
				Destroy(mFxInstance);
				mFxInstance = null;
			}
			ResetAnimationTransforms();
		}
	}

	public void Hide()
	{
		fxAnimation.Stop();
		fxRoot.SetActive(false);
		ResetAnimationTransforms();
	}

	private void ResetAnimationTransforms()
	{
		foreach(Transform tr in animationResetTransforms)
		{
			if(tr != null) TransformUtils.Reset(tr);
		}
	}
}
