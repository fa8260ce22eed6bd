/*
 * Shows or hides a tip object when MainShowPresenter raises OnUpdateNoActTip. Init subscribes to
 * that event, and Destroy must be called to unsubscribe. When the tip appears from an inactive
 * state, a sound chosen by the user's sex flag plays first.
 */
using Series;
using ShowLogic;
using UnityEngine;

namespace Show.View.Main
{
	public class NoActTipView : MonoBehaviour
	{
		private MainShowPresenter mShowPresenter;

	    private void Awake()
		{
		}

		public void Init(MainShowPresenter showPresenter)
		{
			mShowPresenter = showPresenter;
			mShowPresenter.OnUpdateNoActTip += UpdateView;
		}

		public void Destroy()
		{
			mShowPresenter.OnUpdateNoActTip -= UpdateView;
 		}

		private void UpdateView (bool show)
		{
			if(show)
			{
				// Checking activeSelf keeps the sound from replaying while the tip is already
				// visible.
				if(!gameObject.activeSelf)
				{
					// Sounds
					if(Singleton<User>.instance.playerData.sex)
					{
						SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.long_thinks_boy);
					}
					else
					{
						SoundsSystem.SoundHelper.PlayInteractSound(SoundsSystem.E_InteractEvents.long_thinks_girl);
					}
					gameObject.SetActive(true);
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
