using UnityEngine;

/// <summary>
/// Top panel part with one icon and one number. The number pulses when it grows with the extra
/// animations on.
/// </summary>
public abstract class TopPanelOneValueComponent : TopPanelResourceComponent
{
	public UISprite icon;
	public UILabel valueLabel;
	public TweenScale pulseTween;

	private int mLastValue = -1;

	protected abstract UserResource.EType getType();

	protected abstract int getRealValue();

	protected override TopPanelResourceView[] CreateViews()
	{
		return new TopPanelResourceView[] { new TopPanelResourceView(getType(), icon, SetValue, getRealValue) };
	}

	protected virtual void SetValue(int value, bool useAditionalAnims)
	{
		valueLabel.text = value.ToString();
		if (mLastValue != -1 && mLastValue < value)
		{
			PlayPulseAnimation(useAditionalAnims);
		}
		mLastValue = value;
	}

	protected void PlayPulseAnimation(bool useAditionalAnims)
	{
		if (!useAditionalAnims || pulseTween == null)
		{
			return;
		}
		pulseTween.ResetToBeginning();
		pulseTween.PlayForward();
	}
}
