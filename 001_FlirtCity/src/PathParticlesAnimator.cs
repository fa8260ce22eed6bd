using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flock of particles flying one path, each on its own randomly bent copy of it. The caller
/// drives the progress and says how many of the particles fly.
/// </summary>
public class PathParticlesAnimator
{
	readonly Transform mParent;
	readonly PathRandDiapasones mRandDiapasones;
	readonly Transform mPrefab;
	readonly bool mUseRandom;

	readonly List<Transform> mParticles = new List<Transform>();
	readonly List<PathAnimator> mAnimators = new List<PathAnimator>();
	Vector3[] mPath;

	public PathParticlesAnimator(GameObject parent, PathRandDiapasones randDiapasones, Transform prefab, bool useRandom)
	{
		mParent = parent.transform;
		mRandDiapasones = randDiapasones;
		mPrefab = prefab;
		mUseRandom = useRandom;
	}

	public void StartAnimation(Vector3[] path)
	{
		mPath = path;
		for (int i = 0; i < mAnimators.Count; i++)
		{
			mAnimators[i].StartAnimation(path);
			mParticles[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Particles beyond activeCount are hidden; missing ones are made from the prefab.
	/// </summary>
	public void OnUpdate(float progress, int activeCount)
	{
		if (mPath == null)
			return;

		while (mParticles.Count < activeCount)
		{
			Transform particle = Object.Instantiate(mPrefab);
			particle.parent = mParent;
			PathAnimator animator = new PathAnimator(particle.gameObject, mRandDiapasones, mUseRandom);
			animator.StartAnimation(mPath);
			mParticles.Add(particle);
			mAnimators.Add(animator);
		}

		for (int i = 0; i < mParticles.Count; i++)
		{
			bool active = i < activeCount;
			mParticles[i].gameObject.SetActive(active);
			if (active)
				mAnimators[i].OnUpdate(progress);
		}
	}
}
