/*
 * Window that asks the player to rate a translation with three buttons, then shows a thanks
 * section. Each vote goes to the presenter from the window info as 0, 1 or 2 points for bad,
 * normal or good. The support button informs the presenter and closes the window. Closing while
 * the vote section is still visible tells the presenter the player left without voting.
 */
using UnityEngine;

namespace FlirtCity.City.TranslateRate
{
    public class TranslateRateWindow : winSystem.BaseWindow
    {
        private const int POINTS_BAD = 0;
        private const int POINTS_NORMAL = 1;
        private const int POINTS_GOOD = 2;

        // bindings
        public GameObject   voteSection;
        public GameObject   thnxSection;
        public GameObject[] badAnswerObjects;
        public UIGrid       thnxGrid;

        ITranslateRatePresenter mPresenter;

        public override winSystem.BaseWindow.EType windowType
        {
            get {
                return EType.TranslateRate;
            }
        }

        protected override void onShow(winSystem.BaseWindowInfo info)
        {
            // The info must be a TranslateRateInfo; any other type makes this line throw.
            mPresenter = (info as TranslateRateInfo).presenter;
            // Each show starts on the vote section.
            voteSection.SetActive(true);
            thnxSection.SetActive(false);
        }

        protected override void onClearState()
        {
            mPresenter = null;
        }

        protected override void onClose()
        {
            // A vote hides the vote section, so closing after voting reports nothing to the
            // presenter.
            if (isVoteShowing)
                mPresenter.OnClickClose();
        }

        public void OnClickVoteGood()
        {
            Vote(POINTS_GOOD);
        }

        public void OnClickVoteNormal()
        {
            Vote(POINTS_NORMAL);
        }

        public void OnClickVoteBad()
        {
            Vote(POINTS_BAD);
        }

        public void OnClickSupportButton()
        {
            mPresenter.OnClickSupport();
            Close();
        }

        bool isVoteShowing
        {
            get { return voteSection.activeSelf; }
        }

        void Vote(int points)
        {
            mPresenter.OnClickVote(points);
            voteSection.SetActive(false);
            thnxSection.SetActive(true);

            bool isBadAnswer = (points == POINTS_BAD);
            // These objects are shown only after a bad vote.
            foreach (GameObject obj in badAnswerObjects)
                obj.SetActive(isBadAnswer);
            // The visible children changed, so the grid is laid out again.
            thnxGrid.Reposition();
        }
    }
}
