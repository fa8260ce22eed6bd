/*
 * Login flow used once the first session has finished the tutorial: first-session data is set up
 * after the base run, and after loading the completion callback is held until a hermit way is
 * chosen in the window it opens.
 */
using System;
using Core;
using Hermit;

namespace Login
{
    public class HermitLoginRequests : SimpleLoginRequests
    {
        private Action mOnPostLoadingComplete;

        public override void Run()
        {
            base.Run();
            FirstSessionData.Init();
        }

        public override void Dispose()
        {
            base.Dispose();
            FirstSessionData.Clear();
            mOnPostLoadingComplete = null;
            GameEventsDispatcher.OnHermitWayChosen -= OnHermitWayChosen;
        }

        public override void RunPostLoading(Action onComplete)
        {
            mOnPostLoadingComplete = onComplete;
            GameEventsDispatcher.OnHermitWayChosen += OnHermitWayChosen;
            RealHermitCreationPresenter.ShowWindow();
        }

        private void OnHermitWayChosen()
        {
            // Unsubscribing and clearing the callback make it run only once.
            GameEventsDispatcher.OnHermitWayChosen -= OnHermitWayChosen;
            SaveCalls.Call(mOnPostLoadingComplete);
            mOnPostLoadingComplete = null;
        }
    }
}
