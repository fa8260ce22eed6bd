/*
 * Binds the presenter's players to the scene's views: every view but the last maps by index to a
 * player, and the last is the target. Init subscribes to the presenter's start events and Destroy
 * removes them, so the two must be paired. UpdateViews does nothing until the views are built, and
 * it passes selection only after the start animation has ended or the show was already running.
 */
using ShowLogic;
using UnityEngine;

namespace Show.View.Main
{
    public class PlayerViewsController : MonoBehaviour
    {
        public PlayerView[] playerViews;
        
        private MainShowPresenter mShowPresenter;
        
        private bool mStarted;
        private bool viewsInited;
        
        public int ViewsCount
        {
            get { return playerViews.Length; }
        }
        
        public void Init(MainShowPresenter showPresenter, bool showStarted)
        {
            mStarted = showStarted;
            viewsInited = false;
            mShowPresenter = showPresenter;
            mShowPresenter.OnShowStart += UpdateViewsOnShowStart;
            mShowPresenter.OnShowStartAnimEnd += OnShowStartAnimEnd;
            
            if (showStarted)
            {
                // For a show that is already running, views are built at once and no load
                // container is passed.
                UpdateViewsOnShowStart(null);
            }
        }
        
        public void Destroy()
        {
            mShowPresenter.OnShowStart -= UpdateViewsOnShowStart;
            mShowPresenter.OnShowStartAnimEnd -= OnShowStartAnimEnd;
        }
        
        private void OnShowStartAnimEnd()
        {
            mStarted = true;
        }
        
        public void UpdateViewsOnShowStart(LoadContainer loadContainer)
        {
            viewsInited = true;
            // Example: with 4 views, views 0 to 2 show players 0 to 2, and view 1 is the user when
            // userIndex is 1. Only these views add their bot images to the load container; the
            // target does not.
            for (int i = 0; i < playerViews.Length - 1; ++i)
            {
                playerViews[i].Init(mShowPresenter.players[i], mShowPresenter.maxSkill, mShowPresenter.userIndex==i, mShowPresenter.isBlindShow, mShowPresenter.killedPlayerIndex == i);
                if (loadContainer != null)
                {
                    loadContainer.AddLoadObject(playerViews[i].GetBotView());
                }
            }

            playerViews[playerViews.Length - 1].Init(mShowPresenter.target, mShowPresenter.maxSkill, false, mShowPresenter.isBlindShow, false);
        }
        
        public void UpdateViews()
        {
            if (viewsInited)
            {
                for (int i = 0; i < playerViews.Length; ++i)
                {
                    if (i < playerViews.Length - 1)
                    {
                        playerViews[i].UpdateView(mShowPresenter.maxSkill, mShowPresenter.playerScore[i], mShowPresenter.NeedShowPointsBonus(i), mShowPresenter.GetUsedCheats(i));
                    }
                    else
                    {
                        // The target gets no score, no bonus marker and null cheats, so its panel
                        // skips the cheat update.
                        playerViews[i].UpdateView(mShowPresenter.maxSkill, 0, false, null);
                    }

                    if (mStarted)
                    {
                        playerViews[i].SetEnable(mShowPresenter.enabledPlayerIndex == i);
                    }

                    // The dialog key is a view index; every other view's dialog is hidden.
                    if (i == mShowPresenter.dialogToShow.Key)
                    {
                        playerViews[i].ShowDialog(mShowPresenter.dialogToShow.Value);
                    }
                    else
                    {
                        playerViews[i].HideDialog();
                    }
                    
                }
            }
        }
        
        public PlayerView GetView(int viewId)
        {
            return playerViews[viewId];
        }
    }
}
