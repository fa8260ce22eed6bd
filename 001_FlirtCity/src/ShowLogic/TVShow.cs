/*
 * Holds the single TV show facade that the rest of the game uses. Its constructor registers it as
 * a game data container and creates a TVShowPresenter, whose events it relays outward through
 * SaveCalls. Nearly all show state (players, scores, rewards, turn) is read live from the
 * presenter's main-show presenter rather than stored here. It also ties the show reset to scene
 * unloading and builds the reward request sent to the server when a show ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SimpleJSON;
using winSystem;

namespace ShowLogic {
    public class TVShow : Singleton<TVShow>, IDataContainer {
        public const int RQ_ABOVE_NGUI = 5000;
        public const int PLAYER_COUNT = 3;
        private const int REWARD_ADS_MULT = 2;

        /// <summary>
        /// Numbering starts at 1, so Classic is 1 and Quiz is 5.
        /// </summary>
        public enum EShowTypes {
            Classic = 1,
            Vip,
            Blind,
            TreakShow,
            Quiz
        }

        #region Calls from Presenter

        public event Action OnShowStart;

        public event Action OnShowStartAnimEnd;

        /// <summary>
        /// Raised from OnShowFinishWindow with whether the user won, not relayed from the
        /// presenter.
        /// </summary>
        public event Action<bool> OnShowFinish;

        public event Action OnTargetsReceive;

        public event Action OnActionFinished;

        public event Action OnUserTurn;

        #endregion

        #region Fields

        /// <summary>
        /// These getters read through to the presenter on every access, so they reflect its current
        /// state and store nothing here.
        /// </summary>
        public List<Player> players { get { return mShowPresenter.GetMSPresenter().players; } }

        public Player target { get { return mShowPresenter.GetMSPresenter().target; } }
        public int[] playerScore { get { return mShowPresenter.GetMSPresenter().playerScore; } }
        public int expReward { get { return mShowPresenter.GetMSPresenter().expReward; } }
        public int maxSkill { get { return mShowPresenter.GetMSPresenter().maxSkill; } }
        public bool error { get { return mShowPresenter.GetMSPresenter().error; } }
        public int killedPlayerIndex { get { return mShowPresenter.GetMSPresenter().killedPlayerIndex; } }
        public bool hasActions { get { return mShowPresenter.GetMSPresenter().hasActions; } }
        public int type { get { return mShowPresenter.showType; } }

        public bool hasActiveShow { get { return mShowPresenter.hasActiveShow; } }

        public TVShowTargets targets { get { return mShowPresenter.targets; } }

        private bool userWonShow { get { return mShowPresenter.GetMSPresenter().userWonShow; } }
        private int silverReward { get { return mShowPresenter.GetMSPresenter().silverReward; } }

        /// <summary>
        /// Doubles the presenter's experience reward when the reward is taken with an ad, so 40
        /// becomes 80.
        /// </summary>
        public int GetExpReward(bool withADShowing) {
            int rawReward = expReward;
            if (withADShowing) {
                rawReward *= REWARD_ADS_MULT;
            }
            return rawReward;
        }

        public int GetSilverReward(bool withADShowing) {
            int rawReward = silverReward;
            if (withADShowing) {
                rawReward *= REWARD_ADS_MULT;
            }
            return rawReward;
        }

        public bool isUserTurn { get { return GetMSPresenter().isUserTurn; } }

        #endregion

        private TVShowPresenter mShowPresenter;

        /// <summary>
        /// Registration with GameModel happens before the presenter exists, and the presenter's
        /// events are wired once, here.
        /// </summary>
        public TVShow() {
            Singleton<GameModel>.instance.AddDataContainer(this);
            mShowPresenter = new TVShowPresenter();

            mShowPresenter.OnTargetsReceive += OnTargetsReceiveCall;

            mShowPresenter.OnShowStart += OnStartShowCall;
            mShowPresenter.OnStartShowAnimEndEvent += OnShowStartAnimEndCall;
            mShowPresenter.OnActionFinished += OnActionFinishedCall;
            mShowPresenter.OnUserTurn += OnUserTurnCall;
        }

        public TVShowPresenter GetPresenter() { return mShowPresenter; }
        public TargetSelectPresenter GetTSPresenter() { return mShowPresenter.GetTSPresenter(); }
        public MainShowPresenter GetMSPresenter() { return mShowPresenter.GetMSPresenter(); }

        /// <summary>
        /// Resets the presenter before choosing a new type, so nothing from a previous show carries
        /// into the new selection.
        /// </summary>
        public void SelectType(int type) {
            mShowPresenter.Reset();
            mShowPresenter.SelectType(type);
        }

        private void OnTargetsReceiveCall() {
            SaveCalls.Call(OnTargetsReceive);
        }

        /// <summary>
        /// Runs once per subscription: it unsubscribes itself, then resets the show unless
        /// SceneTeleporter's current scene is a quick scene, so quick scenes keep the show state.
        /// </summary>
        private void OnSceneUnloaded() {
            SceneTeleporter.instance.OnSceneUnloaded -= OnSceneUnloaded;
            if (!SceneTeleporter.instance.curScene.isQuickScene) {
                Reset();
            }
        }

        /// <summary>
        /// Subscribes to scene unloading so the show can be reset later, then tells the main-show
        /// presenter the scene is loaded before handing the loading manager to the presenter.
        /// </summary>
        public void ShowSceneLoaded(TVShowObjectLoadingManager loadingManager) {
            SceneTeleporter.instance.OnSceneUnloaded += OnSceneUnloaded;


            mShowPresenter.GetMSPresenter().ShowSceneLoaded();

            //Нужно передавать только при первом заходе в сцену, иначе объекты
            //Backgrounds навечно уедут в пулинг 
            mShowPresenter.OnShowSceneLoadFinish(loadingManager);
        }

        /// <summary>
        /// Also unsubscribes from scene unloading, so a manual reset leaves no pending handler that
        /// would reset again later.
        /// </summary>
        public void Reset() {
            SceneTeleporter.instance.OnSceneUnloaded -= OnSceneUnloaded;
            mShowPresenter.Reset();
        }

        #region Calls

        public void OnStartShowCall() {
            SaveCalls.Call(OnShowStart);
        }

        private void OnShowStartAnimEndCall() {
            SaveCalls.Call(OnShowStartAnimEnd);
        }
        #endregion

        public void ParseStartShow(JSONNode json) {
            mShowPresenter.GetMSPresenter().ParseStartShow(json);
        }

        public void Parse(JSONNode json) {
            mShowPresenter.GetMSPresenter().Parse(json);
        }

        public int GetPlayerIndexById(string id) {
            return mShowPresenter.GetMSPresenter().GetPlayerIndexById(id);
        }

        /// <summary>
        /// On a loss the bonus is sent at once, without the ad multiplier, before the lose window
        /// opens; on a win only the win window is shown here. OnShowFinish is raised in both cases.
        /// </summary>
        public void OnShowFinishWindow(bool showPostButton) {
            if (userWonShow) {
                WinHelper.ShowWinShowWindow(showPostButton);
            } else {
                SendReceiveShowBonus(false);
                WinHelper.ShowLoseShowWindow();
            }

            SaveCalls.Call(OnShowFinish, userWonShow);
        }

        /// <summary>
        /// Sends the show result to the server as string values. target must be set, since its
        /// level is read. With an ad both rewards are doubled, so 25 silver is sent as 50.
        /// </summary>
        public void SendReceiveShowBonus(bool withADShowing) {
            JSONClass jsonData = new JSONClass();

            jsonData["show_type"] = GetShowType().ToString();
            jsonData["user_won"] = userWonShow.ToString();
            jsonData["reward_silver"] = GetSilverReward(withADShowing).ToString();
            jsonData["reward_exp"] = GetExpReward(withADShowing).ToString();
            jsonData["target_level"] = target.level.ToString();

            SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.receiveShowBonus, jsonData.ToString(), null);
        }

        public int GetShowType() {
            return mShowPresenter.showType;
        }

        public void UpdateShow() {
            mShowPresenter.UpdateShow();
        }

        public void SwitchOnControlledMode(Action onBattleStarted) {
            mShowPresenter.SwitchOnControlledMode(onBattleStarted);
        }

        public void SwitchOnControlledTargetSelect() {
            mShowPresenter.SetShowMenuVisibility(false);
        }

        public void ShowSpeedUpShowWindow() {
            WinHelper.ShowSpeedUpShowWindow(mShowPresenter.GetMSPresenter());
        }

        public void SetPause(bool value) {
            mShowPresenter.SetPause(value);
        }

        public void InitStorageWindow(StorageWindow storageWindow) {
            mShowPresenter.GetMSPresenter().InitStorageWindow(storageWindow);
        }

        public void ClearStorageWindow() {
            mShowPresenter.GetMSPresenter().ClearStorageWindow();
        }

        private void OnActionFinishedCall() {
            SaveCalls.Call(OnActionFinished);
        }

        private void OnUserTurnCall() {
            SaveCalls.Call(OnUserTurn);
        }

        public void ShowNoActTip() {
            mShowPresenter.GetMSPresenter().ShowNoActTip();
        }

        public void HideNoActTip() {
            mShowPresenter.GetMSPresenter().HideNoActTip();
        }

        /// <summary>
        /// Calls to this method are removed at compile time unless DEBUG is defined, and its body
        /// is empty.
        /// </summary>
        [Conditional("DEBUG")]
        public static void ShowDebugLog(string value) {
        }
    }
}
