/*
 * Plays the end-of-show sequence. Once Init hooks Play to the presenter's end-animation event,
 * Play picks a win or lose sound, runs win or lose on every player view, and waits for the winning
 * view to finish before ending. Destroy drops the subscription that Init made.
 */
using ShowLogic;
using SoundsSystem;

namespace Show.View.Main.Animations {
    /// <summary>
    /// Анимация завершения показа
    /// </summary>
    public class ShowFinishAnim : BaseShowAnimation {
        public PlayerViewsController playerViewController;
        public UnityEngine.Animation winAnimation;

        private MainShowPresenter mShowPresenter;

        public void Init(MainShowPresenter showPresenter) {
            mShowPresenter = showPresenter;
            mShowPresenter.OnShowEndAnimStart += Play;
        }

        public void Destroy() {
            mShowPresenter.OnShowEndAnimStart -= Play;
        }

        public void Play() {
            if (mShowPresenter.userWonShow) {
                SoundHelper.PlayInteractSound(E_InteractEvents.game_win);
            } else {
                SoundHelper.PlayInteractSound(E_InteractEvents.game_lose);
            }

            for (int i = 0; i < playerViewController.ViewsCount; ++i) {
                PlayerView view = playerViewController.GetView(i);
                // Views are matched to winnerId by index, so only the view at that index reports
                // back, and its finish handler is what ends the animation.
                if (mShowPresenter.winnerId == i) {
                    view.OnFinishShowAnimEnd += OnPlayerViewAnimFinish;
                    view.WinShow();
                } else {
                    view.LoseShow();
                }
            }
        }

        public void OnPlayerViewAnimFinish(PlayerView playerView) {
            playerView.OnFinishShowAnimEnd -= OnPlayerViewAnimFinish;

            // The extra win animation plays only when the user won and one is assigned; otherwise
            // AnimEnd runs at once.
            if (mShowPresenter.userWonShow) {
                if (winAnimation != null) {
                    winAnimation.Play();
                } else {
                    AnimEnd();
                }
            } else {
                AnimEnd();
            }
        }
    }
}
