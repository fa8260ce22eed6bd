/*
 * Challenge category header. Besides the title and description, it drives the challenge timer and
 * shows the first-place value, the number of winning places and the prize pool. Its icon is
 * created once in Awake and is active only while the visibility listener reports it visible, so
 * the icon is switched off while the header is scrolled out of view.
 */
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public class TIChallengeCategoryDesc : TICategoryDesc
	{
		public TIChallengeTimer challengeTimer;
		public UILabel firstPlaceValueLabel;
		public UILabel playerNumLabel;
		public UILabel prizePoolValueLabel;

		public ScrollVisibilityListener iconVisibilityListener;
		public GameObject iconPrefab;
		public GameObject iconRoot;
		private GameObject _icon;

		private void Awake()
		{
			_icon = GameObjectUtils.AddChild(iconRoot, iconPrefab, true, false);
			iconVisibilityListener.OnBecomeVisible += OnIconBecomeVisible;
			iconVisibilityListener.OnBecomeInvisible += OnIconBecomeInvisible;
		}

		private void OnDestroy()
		{
			// The listener may already be gone at teardown, so it is unsubscribed only if it still
			// exists.
			if (iconVisibilityListener != null)
			{
				iconVisibilityListener.OnBecomeVisible -= OnIconBecomeVisible;
				iconVisibilityListener.OnBecomeInvisible -= OnIconBecomeInvisible;
			}
		}

		public override void UpdateView(TLCategoryDesc data, TIBaseCategoryPresenter presenter)
		{
			base.UpdateView(data, presenter);

			// Each update queues a single call on the dispatcher that forces the listener to
			// recheck visibility and then syncs the icon with the result.
			SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(ForceIconViewUpdate);

			var doubleHeightDesc = data as TLChallengeCategoryDesc;
			// The timer receives the cast result even when it is null, and then hides itself. For
			// non-challenge data, the award labels keep their previous text.
			challengeTimer.SetData(doubleHeightDesc, presenter);

			if (doubleHeightDesc != null)
			{
				firstPlaceValueLabel.text = doubleHeightDesc.awardDesc.firstPlace.ToString();
				playerNumLabel.text = presenter.LocalizePlayers(doubleHeightDesc.awardDesc.winningPlacesCount);
				prizePoolValueLabel.text = doubleHeightDesc.awardDesc.awardPool.ToString();
			}
		}

		private void OnIconBecomeVisible(ScrollVisibilityListener widget)
		{
			UpdateIconView();
		}

		private void OnIconBecomeInvisible(ScrollVisibilityListener widget)
		{
			UpdateIconView();
		}

		private void UpdateIconView()
		{
			_icon.SetActive(iconVisibilityListener.isVisible);
		}

		private void ForceIconViewUpdate()
		{
			iconVisibilityListener.ForceUpdate();
			UpdateIconView();
		}
	}
}
