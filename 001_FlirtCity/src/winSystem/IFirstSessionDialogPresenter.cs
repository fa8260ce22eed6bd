/*
 * Holds the state of a first-session dialog: a view reads its flags and message, is notified
 * through OnStateUpdated, and forwards login, not-now, background and sex-choice clicks through
 * its methods.
 */
using System;

namespace winSystem
{
	public interface IFirstSessionDialogPresenter
	{
		event Action OnStateUpdated;

		bool closeWindow { get; }
		bool showChooseAvatar { get; }
		bool showButtons { get; }
		bool showNotNowButton { get; }
		bool showExtendedDialog { get; }
		string message { get; }
		bool loadingState { get; }
		void OnClickLogin();
		void OnClickNotNow();
		void ChooseAvatarOnClickLogin();
		void ChooseAvatarOnChooseSex(bool isMale);
		void OnClickBackground();
	}
}
