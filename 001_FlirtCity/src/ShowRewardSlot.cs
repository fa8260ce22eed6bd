using System;
using UnityEngine;

/// <summary>
/// One reward of a won show: experience and silver with a collect button (or the button that
/// multiplies the reward by an ad). Slots appear one after another.
/// </summary>
public class ShowRewardSlot : MonoBehaviour
{
	const float APPEAR_DELAY = 0.3f;

	public UILabel expLabel;
	public UILabel silverLabel;
	public GameObject adView;
	public UnityEngine.Animation appearAnimation;

	public event Action OnAnimEnd;

	Action mOnButtonClick;

	public bool adMode { get; private set; }

	public void SetData(int exp, int silver, bool adMode, Action onButtonClick)
	{
		this.adMode = adMode;
		mOnButtonClick = onButtonClick;
		expLabel.text = "+" + exp;
		silverLabel.text = "+" + silver;
		if (adView != null)
			adView.SetActive(adMode);
	}

	/// <summary>
	/// The slot at index appears index delays later; OnAnimEnd follows its appearance.
	/// </summary>
	public void PlayAnim(int index)
	{
		Singleton<Timer>.instance.AddDelayCall(Appear, APPEAR_DELAY * index);
	}

	public void OnButtonClick()
	{
		SaveCalls.Call(mOnButtonClick);
	}

	void Appear()
	{
		gameObject.SetActive(true);
		if (appearAnimation != null)
			appearAnimation.Play();
		SaveCalls.Call(OnAnimEnd);
	}

	void OnDestroy()
	{
		Singleton<Timer>.instance.Remove(Appear);
	}
}
