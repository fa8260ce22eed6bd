using UnityEngine;

/// <summary>
/// Moves one object along a Bezier curve through the given points; the caller drives it with a
/// progress from 0 to 1.
/// </summary>
public class PathAnimator
{
	private readonly Transform mTarget;
	private readonly PathRandDiapasones mRandDiapasones;
	private readonly bool mUseRandom;
	private Vector3[] mPath;

	public PathAnimator(GameObject target, PathRandDiapasones randDiapasones, bool useRandom)
	{
		mTarget = target.transform;
		mRandDiapasones = randDiapasones;
		mUseRandom = useRandom;
	}

	/// <summary>
	/// The first and last points stay; the inner ones get a random shift when randomness is on.
	/// </summary>
	public void StartAnimation(Vector3[] path)
	{
		mPath = (Vector3[])path.Clone();
		if (mUseRandom && mRandDiapasones != null)
		{
			for (int i = 1; i < mPath.Length - 1; i++)
			{
				mPath[i] += mRandDiapasones.GetRandomShift();
			}
		}
		mTarget.gameObject.SetActive(true);
		mTarget.position = mPath[0];
	}

	public void OnUpdate(float progress)
	{
		if (mPath == null)
		{
			return;
		}
		mTarget.position = GetPoint(mPath, Mathf.Clamp01(progress));
	}

	/// <summary>
	/// De Casteljau evaluation of the curve at t.
	/// </summary>
	public static Vector3 GetPoint(Vector3[] path, float t)
	{
		Vector3[] points = (Vector3[])path.Clone();
		for (int n = points.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++)
			{
				points[i] = Vector3.Lerp(points[i], points[i + 1], t);
			}
		}
		return points[0];
	}
}
