/*
 * Mirrors the state of a first-session presenter and passes button taps back to it. onShow
 * attaches the presenter from the info and subscribes UpdateView to OnStateUpdated. Each update
 * re-reads the message and visibility flags, and when closeWindow is set the window unsubscribes
 * and closes. onClearState detaches the presenter, so a reused window does not listen to an old
 * one.
 */
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The first-session dialog: shows what its presenter (FirstSessionInfo.presenter) says, the
	/// message, the login and "not now" buttons, the sex choice or a loading view, and passes the
	/// taps back to it. It closes itself when the presenter asks.
	/// </summary>
	public class FirstSessionDialog : BaseWindow
	{
		public UILabel messageLabel;
		public GameObject buttonsView;
		public GameObject notNowButton;
		public GameObject chooseAvatarView;
		public GameObject extendedView;
		public GameObject loadingView;

		private IFirstSessionDialogPresenter mPresenter;

		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.FirstSessionDialog; }
		}

		/// <summary>
		/// The back button never closes this dialog; it closes when the presenter sets closeWindow.
		/// </summary>
		public override bool CanBeClosedWithBackButton()
		{
			return false;
		}

		protected override void onShow(BaseWindowInfo info)
		{
			SetPresenter(((FirstSessionInfo)info).presenter);
		}

		public override void UpdateWindow()
		{
			UpdateView();
		}

		protected override void onClearState()
		{
			SetPresenter(null);
		}

		private void SetPresenter(IFirstSessionDialogPresenter newPresenter)
		{
			// Unsubscribing from the previous presenter first keeps a window shown twice from
			// getting UpdateView twice per change.
			if (mPresenter != null)
				mPresenter.OnStateUpdated -= UpdateView;
			mPresenter = newPresenter;
			if (mPresenter == null)
				return;
			mPresenter.OnStateUpdated += UpdateView;
			// Draws the current state at once rather than waiting for the next OnStateUpdated.
			UpdateView();
		}

		private void UpdateView()
		{
			// An update arriving after the window closed is ignored.
			if (mPresenter == null || isClosed)
				return;

			if (mPresenter.closeWindow)
			{
				// Unsubscribes before Close so no later event reaches the closed window; the
				// second removal in onClearState is then a no-op.
				mPresenter.OnStateUpdated -= UpdateView;
				Close();
				return;
			}

			if (messageLabel != null)
				messageLabel.text = mPresenter.message;
			SetActive(buttonsView, mPresenter.showButtons);
			SetActive(notNowButton, mPresenter.showNotNowButton);
			SetActive(chooseAvatarView, mPresenter.showChooseAvatar);
			SetActive(extendedView, mPresenter.showExtendedDialog);
			SetActive(loadingView, mPresenter.loadingState);
		}

		private static void SetActive(GameObject view, bool value)
		{
			if (view != null)
				view.SetActive(value);
		}

		public void OnLoginClick()
		{
			if (mPresenter != null)
				mPresenter.OnClickLogin();
		}

		public void OnNotNowClick()
		{
			if (mPresenter != null)
				mPresenter.OnClickNotNow();
		}

		public void OnChooseAvatarLoginClick()
		{
			if (mPresenter != null)
				mPresenter.ChooseAvatarOnClickLogin();
		}

		public void OnChooseMaleClick()
		{
			// true is the male choice, false the female.
			if (mPresenter != null)
				mPresenter.ChooseAvatarOnChooseSex(true);
		}

		public void OnChooseFemaleClick()
		{
			if (mPresenter != null)
				mPresenter.ChooseAvatarOnChooseSex(false);
		}

		public void OnBackgroundClick()
		{
			if (mPresenter != null)
				mPresenter.OnClickBackground();
		}
	}
}
