/*
 * Shows a player's optional name and counts the displayed points toward a target at 50 points per
 * second. Update runs only while the shown value differs from the target.
 */
using UnityEngine;

public class PlayerStand : MonoBehaviour
{
	public GameObject pointBonusMarker;
	public UILabel pointLabel;
	public GameObject selectPart;
	public GameObject nameSection;
	public UILabel nameLabel;

	private const float ANIMATION_SPEED = 50;

	private int mTargetPoints;

	private int mCurPoints;
	private float mCurAnimValue;

	void Awake()
	{
		pointLabel.text = mCurPoints.ToString();
		mCurAnimValue = mCurPoints;
	}

	public void SetPlayer(Player p, bool isUser)
	{
		if(isUser)
		{
			nameSection.SetActive(true);
			nameLabel.text = p.name;
		}
		else
		{
			nameSection.SetActive(false);
		}
	}

	public void SetPoints(int points)
	{
		if(points != mTargetPoints)
		{
			mTargetPoints = points;
			// The count restarts from the number shown now, and Update is switched on only when
			// there is a gap to close.
			mCurAnimValue = mCurPoints;
			enabled = mTargetPoints != mCurPoints;
		}
	}

	void Update()
	{
		if(mTargetPoints != mCurPoints)
		{
			// Example: shown 10, target 20, 0.02 s frames give steps of 1, so the target is
			// reached after about 10 frames. Overshoot is clamped, and a gap below 0.1 snaps to
			// the target and disables Update.
			float delta = Time.deltaTime * ANIMATION_SPEED;
			if(mTargetPoints > mCurPoints)
			{
				mCurAnimValue += delta;
				if(mCurAnimValue > mTargetPoints)
				{
					mCurAnimValue = mTargetPoints;
				}
			}
			else
			{
				mCurAnimValue -= delta;
				if(mCurAnimValue < mTargetPoints)
				{
					mCurAnimValue = mTargetPoints;
				}
			}
			mCurPoints = Mathf.RoundToInt(mCurAnimValue);
			if(Mathf.Abs(mCurAnimValue - mTargetPoints) < 0.1f)
			{
				mCurPoints = mTargetPoints;
				mCurAnimValue = mCurPoints;
				enabled = false;
			}
			pointLabel.text = mCurPoints.ToString();
		}
	}

	public void SetSelected(bool value)
	{
		selectPart.SetActive(value);
	}
}
