/*
 * Shows either the current user's or a friend's achievement list, chosen by the info passed on
 * show. The info is only stored when the window shows. The list is filled after the open animation
 * ends, and the info is dropped when the window's state is cleared.
 */
using UnityEngine;

namespace winSystem
{
    using EType = BaseWindow.EType;

    public class AchievementsWindow : BaseWindow
    {
        public AchievementsUserContainer userSlotContainer;
        public AchievementsContainer friendSlotContainer;
        public UIScrollView scrollView;

        private AchievementsInfo mInfo;

        public override EType windowType
        {
            get { return EType.Achievements; }
        }

        protected override void onShow(BaseWindowInfo info)
        {
            mInfo = info as AchievementsInfo;
        }

        protected override void OnShowAnimFinished()
        {
            base.OnShowAnimFinished();

            // The position is reset before filling and again after, so the scroll view also takes
            // the new content into account.
            scrollView.ResetPosition();

            userSlotContainer.gameObject.SetActive(mInfo.isCurrentUser);
            friendSlotContainer.gameObject.SetActive(!mInfo.isCurrentUser);
            if (mInfo.isCurrentUser)
            {
                userSlotContainer.UpdateData(mInfo.player);
            }
            else
            {
                friendSlotContainer.UpdateData(mInfo.player);
            }
            
            scrollView.ResetPosition(); //reposition container
        }



        protected override void onClearState()
        {
            base.onClearState();

            mInfo = null;
        }
    }
}
