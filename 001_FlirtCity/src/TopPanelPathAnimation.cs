using System;
using UnityEngine;

/// <summary>
/// An icon flying along a bent path from where a resource was won to its top panel counter.
/// </summary>
public class TopPanelPathAnimation : MonoBehaviour, ITopPanelChangeAnimation
{
	public UISprite iconSprite;
	public float duration = 0.8f;
	public PathRandDiapasones randDiapasones;

	public event Action<ITopPanelChangeAnimation> OnComplete;

	private PathAnimator mPathAnimator;
	private float mTime;
	private bool mIsRunning;

	public float animProgress
	{
		get { return duration > 0f ? Mathf.Clamp01(mTime / duration) : 1f; }
	}

	public void RunAnimation(Vector3 from, Vector3 to, string iconName, int delta)
	{
		if (mPathAnimator == null)
		{
			mPathAnimator = new PathAnimator(gameObject, randDiapasones, true);
		}
		iconSprite.spriteName = iconName;

		// The middle point lies halfway, so the random shift bends the path.
		Vector3 middle = Vector3.Lerp(from, to, 0.5f);
		mPathAnimator.StartAnimation(new Vector3[] { from, middle, to });

		mTime = 0f;
		mIsRunning = true;
	}

	public void Terminate()
	{
		mIsRunning = false;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (!mIsRunning)
		{
			return;
		}

		mTime += Time.deltaTime;
		mPathAnimator.OnUpdate(animProgress);

		if (mTime >= duration)
		{
			mIsRunning = false;
			gameObject.SetActive(false);
			SaveCalls.Call(OnComplete, this);
		}
	}
}
