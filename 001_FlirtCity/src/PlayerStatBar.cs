/*
 * Shows one main stat as an icon, a number and slider bars that animate toward a new value. Init
 * must run first: it sets the sprites and records each slider's starting width as its full-scale
 * width. SetValue stores the new target and maximum. Update then moves the shown value toward the
 * target each frame, resizes the sliders and raises OnChangeAnimationFinish when the value
 * arrives. Blind mode hides the number and drives the bar to zero.
 */
using UnityEngine;
using System;

public class PlayerStatBar : MonoBehaviour {

	private const float ICON_SCALE = 0.55f;
	private const float ANIM_SPEED = 200;

	public UISprite Icon;
	public UILabel Label;
	public UISprite[] Sliders;
	public UISprite FillSprite;

	public event Action OnChangeAnimationFinish;

	StatType.EMain m_Type;
	int[] m_DefSliderWidths;

	float mCurrentValue;
	float mTargetValue;
	int mMaxValue = 1;
	bool mBlindMode;
	
	public void Init(StatType.EMain type) {

		Icon.spriteName = StatType.GetIcon(type);

		Icon.MakePixelPerfect();
		// The icon is sized to 55% of its pixel-perfect size, so a 100 px icon becomes 55 px.
		Icon.width = Mathf.RoundToInt(ICON_SCALE * Icon.width);
		Icon.height = Mathf.RoundToInt(ICON_SCALE * Icon.height);
		
		FillSprite.spriteName = StatType.GetSliderName(type);

		m_DefSliderWidths = new int[Sliders.Length];
		for (int i = 0; i < Sliders.Length; i++)
		{
			m_DefSliderWidths[i] = Sliders[i].width;
		}
	}
	
	public bool SetValue(int value, int maxValue) {
		mMaxValue = maxValue;

		// A change that is still animating is reported as finished before the target is replaced.
		if ( Mathf.Abs( mTargetValue - mCurrentValue ) > float.Epsilon  ) {
			SaveCalls.Call( OnChangeAnimationFinish );
		}
		UpdateLabel();

		mTargetValue = value;

		if ( Mathf.Abs( mTargetValue - mCurrentValue ) <= float.Epsilon  ) {
			return false;
		}

		return true;
	}

	void Update () {
		if ( Mathf.Abs( mTargetValue - mCurrentValue ) <= float.Epsilon  ) {
			return;
		}

		// Blind mode zeroes both values, so the else branch below snaps to 0 and still raises the
		// finish event.
		if ( mBlindMode ) {
			mTargetValue = mCurrentValue = 0;
		}

		if ( ( mTargetValue - mCurrentValue ) > 0 ) {
			mCurrentValue += ANIM_SPEED * Time.deltaTime;
			if ( mTargetValue - mCurrentValue <= 0 ) {
				mCurrentValue = mTargetValue;
				SaveCalls.Call( OnChangeAnimationFinish );
			}
		} else {
			mCurrentValue -= ANIM_SPEED * Time.deltaTime;
			if ( mTargetValue - mCurrentValue >= 0 ) {
				mCurrentValue = mTargetValue;
				SaveCalls.Call( OnChangeAnimationFinish );
			}
		}
		
		UpdateLabel();

		for (int i = 0; i < Sliders.Length; i++) {
			// Width scales by the shown fraction, capped at 1: a default of 300 with value 50 of
			// max 200 gives 75, and a width of zero hides the slider.
			var width = Mathf.RoundToInt(m_DefSliderWidths[i] * Mathf.Min(mCurrentValue / mMaxValue, 1));
			Sliders[i].width = width;
			Sliders[i].gameObject.SetActive( width != 0 );
		}
	}

	public void SetBlindMode( bool value ) {
		mBlindMode = value;
	}

	void UpdateLabel() {
		if ( mBlindMode ) {
			Label.text = "???";
		} else {
			Label.text = ((int)mCurrentValue).ToString();
		}
	}
}
