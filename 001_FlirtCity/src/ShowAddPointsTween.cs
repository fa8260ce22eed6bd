using System;
using UnityEngine;

/// <summary>
/// Counts points up on a player's score label and gives the flight paths from the target to the
/// players' scores. One count runs at a time; OnComplete fires when it reaches its end.
/// </summary>
public class ShowAddPointsTween : SingleSceneBehaviour<ShowAddPointsTween>
{
	public Transform targetPoint;
	public Transform[] playerPoints;
	public UILabel[] pointsLabels;
	public float pathHeight = 0.5f;

	public event Action OnComplete;

	int mIndex = -1;
	int mStartPoints;
	int mAmmo;
	float mTime;
	float mDuration;

	public bool inProgress
	{
		get { return mIndex >= 0; }
	}

	/// <summary>
	/// Adds ammo to the label of the player at index over the given time.
	/// </summary>
	public void AnimateAddPoints(int index, int ammo, float time)
	{
		if (inProgress)
			Finish();

		mIndex = index;
		mAmmo = ammo;
		mTime = 0f;
		mDuration = time;
		int current;
		mStartPoints = GetLabel(index) != null && int.TryParse(GetLabel(index).text, out current) ? current : 0;

		if (mDuration <= 0f)
			Finish();
	}

	/// <summary>
	/// Ends a running count at once, with its final value and OnComplete.
	/// </summary>
	public void Stop()
	{
		if (inProgress)
			Finish();
	}

	/// <summary>
	/// Target, a raised middle point, player; reversed runs from the player to the target.
	/// </summary>
	public Vector3[] GetPath(int playerIndex, bool reversed)
	{
		Vector3 from = targetPoint != null ? targetPoint.position : Vector3.zero;
		Vector3 to = playerIndex >= 0 && playerIndex < playerPoints.Length ? playerPoints[playerIndex].position : from;
		Vector3 middle = (from + to) * 0.5f + Vector3.up * pathHeight;
		return reversed ? new Vector3[] { to, middle, from } : new Vector3[] { from, middle, to };
	}

	void Update()
	{
		if (!inProgress)
			return;

		mTime += Time.deltaTime;
		if (mTime >= mDuration)
		{
			Finish();
			return;
		}
		SetPoints(mStartPoints + Mathf.RoundToInt(mAmmo * mTime / mDuration));
	}

	void Finish()
	{
		SetPoints(mStartPoints + mAmmo);
		mIndex = -1;
		SaveCalls.Call(OnComplete);
	}

	void SetPoints(int points)
	{
		UILabel label = GetLabel(mIndex);
		if (label != null)
			label.text = points.ToString();
	}

	UILabel GetLabel(int index)
	{
		return pointsLabels != null && index >= 0 && index < pointsLabels.Length ? pointsLabels[index] : null;
	}
}
