using System;
using UnityEngine;

/// <summary>
/// Scales the object up and back once per pulse; OnAnimactionComplete fires when a pulse ends.
/// A pulse asked for while one runs restarts it unless it is queued.
/// </summary>
public class PulseAnimation : MonoBehaviour
{
	public float duration = 0.3f;
	public float scale = 1.2f;

	public event Action OnAnimactionComplete;

	float mTime;
	bool mQueued;
	Vector3 mBaseScale = Vector3.one;

	public bool inProgress { get; private set; }

	public void Pulse(bool queue)
	{
		if (inProgress)
		{
			if (queue)
			{
				mQueued = true;
				return;
			}
			transform.localScale = mBaseScale;
		}
		else
		{
			mBaseScale = transform.localScale;
		}

		mTime = 0f;
		inProgress = true;
	}

	void Update()
	{
		if (!inProgress)
			return;

		mTime += Time.deltaTime;
		float t = Mathf.Clamp01(mTime / duration);
		// Up in the first half, back down in the second.
		float k = 1f + (scale - 1f) * (t < 0.5f ? t * 2f : (1f - t) * 2f);
		transform.localScale = mBaseScale * k;

		if (t >= 1f)
		{
			transform.localScale = mBaseScale;
			inProgress = false;
			if (mQueued)
			{
				mQueued = false;
				Pulse(false);
				return;
			}
			SaveCalls.Call(OnAnimactionComplete);
		}
	}
}
