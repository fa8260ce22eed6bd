/*
 * Shows the translate-rate window when the player reaches level 3 and reports the player's answer
 * to statistics. Init must run first to subscribe to level-up events. A level-up to level 3
 * creates a new presenter and window info and hands them to the window manager. The window calls
 * back through the interface: a vote sends a "TranslateRate" event with result "voted" and the
 * points as text, for example 5 becomes "5". A close sends result "closed", and support opens the
 * support window.
 */
using SimpleJSON;
using Statistics;
using RalviTraUtils;
using winSystem;

namespace FlirtCity.City.TranslateRate {

    public class TranslateRatePresenter : ITranslateRatePresenter {

        private const int SHOW_WINDOW_LEVEL = 3;

        private const string TRACK_EVENT_NAME = "TranslateRate";
        private const string KEY_RESULT = "result";
        private const string KEY_POINTS = "points";

        private const string RESULT_CLOSED = "closed";
        private const string RESULT_VOTED = "voted";

        public static void Init() {
            GameEventsDispatcher.OnLevelUp += OnLevelUp;
        }

        //  level up notification handler:
        //------------------------------------------------------------
        private static void OnLevelUp(int level) {
            // Only an exact match counts. A level-up event for any other level, including one past
            // 3, shows nothing.
            if(level == SHOW_WINDOW_LEVEL) {
                ShowWindow();
            }
        }

        private static void ShowWindow() {
            var info = new TranslateRateInfo(new TranslateRatePresenter());
            Singleton<WinManager>.instance.ShowWindow(info);
        }


        //  ITranslateRatePresenter:
        //--------------------------------------------------------
        void ITranslateRatePresenter.OnClickVote(int points) {
            var userInfo = new JSONClass();
            userInfo.Add(KEY_RESULT, RESULT_VOTED);
            userInfo.Add(KEY_POINTS, points.ToString());

            StatisticsEvent.TrackEvent(TRACK_EVENT_NAME, userInfo);
        }


        void ITranslateRatePresenter.OnClickClose() {
            var userInfo = new JSONClass();
            userInfo.Add(KEY_RESULT, RESULT_CLOSED);

            StatisticsEvent.TrackEvent(TRACK_EVENT_NAME, userInfo);
        }

        void ITranslateRatePresenter.OnClickSupport() {
            winSystem.WinHelper.ShowSupportWindow();
        }
    }

}
