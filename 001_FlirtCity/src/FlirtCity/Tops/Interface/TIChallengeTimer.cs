/*
 * Shows the time left in a challenge and refreshes it every second through the shared Timer while
 * time remains. SetData first removes any previous tick and data, then registers a one-second tick
 * only if the first update finds time left. The tick removes itself once time runs out, and
 * OnDestroy clears everything.
 */
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	public class TIChallengeTimer : MonoBehaviour
	{
		public GameObject timerView;
		public UILabel timerLabel;

		public GameObject noTimerView;

		private TLChallengeCategoryDesc _challengeDesc;
		private TIBaseCategoryPresenter _presenter;

		public void SetData(TLChallengeCategoryDesc challengeDesc, TIBaseCategoryPresenter presenter)
		{
			ClearAll();
			_challengeDesc = challengeDesc;
			_presenter = presenter;

			bool timerIsActive = UpdateTimer();

			if (timerIsActive)
				Singleton<Timer>.instance.AddTickTimer(TickTimer, 1f);
		}

		public void Hide()
		{
			SetViewVisibility(false);
		}

		private void OnDestroy()
		{
			ClearAll();
		}

		private void ClearAll()
		{
			Singleton<Timer>.instance.Remove(TickTimer);
			_presenter = null;
			_challengeDesc = null;
		}

		private void TickTimer()
		{
			bool timerIsActive = UpdateTimer();

			if (!timerIsActive)
				Singleton<Timer>.instance.Remove(TickTimer);
		}

		private bool UpdateTimer()
		{
			// Missing data or a missing presenter hides the timer and reports it as inactive.
			if (_challengeDesc == null || _presenter == null)
			{
				Hide();
				return false;
			}

			int time = _challengeDesc.currentChallengeTime.GetTimeToFinishAsInt();
			// With zero or negative time left, the no-timer view is shown and the caller stops
			// ticking.
			SetViewVisibility(time > 0);

			if (time <= 0)
				return false;

			timerLabel.text = _presenter.LocalizeTime(time);

			return true;
		}

		private void SetViewVisibility(bool showTimer)
		{
			timerView.SetActive(showTimer);

			// noTimerView is optional.
			if (noTimerView != null)
				noTimerView.SetActive(!showTimer);
		}
	}
}
