/*
 * Shows the win window and its reward slots. onShow binds the user and the show target to the male
 * and female drawers according to the user's sex and passes them to the ScreenshotMaker. It then
 * starts the open animation, or goes straight to OpenWindowEnd when there is no animator.
 * OpenWindowEnd raises OnWindowOpened and builds the slots; a second, ad-backed slot is offered
 * only while no ad has been watched. Collecting sends the bonus and, after a short delay, raises
 * OnShareBtn or OnCloseBtn depending on the share toggle. PlayCloseAnimation ends in CloseAnimEnd,
 * which closes the window and sends "Exit" to the object tagged ButtonBehavier.
 */
using UnityEngine;
using System.Collections.Generic;
using ADS;
using ShowLogic;

namespace winSystem
{
    public class WinShowWindow : BaseWindow
    {
        /// <summary>
        /// The key under which ShareSettingsHelper stores the share toggle between showings.
        /// </summary>
        const string KEY_TOGGLE = "WinShowWindow.shareToggle";

        public event System.Action OnCloseBtn;
        public event System.Action OnShareBtn;
        public event System.Action OnWindowOpened;

        public UIGrid rewardGrid;
        public ShowRewardSlot slotPrefab;
        public UIToggle shareToggle;
        public ScreenshotMaker screenMaker;
        public Animator animator;

        public botDrawerSystem.PlayerBotDrawer maleDrawer;
        public botDrawerSystem.PlayerBotDrawer femaleDrawer;

        /// <summary>
        /// Counts the reward slots whose animation has not ended yet; the other buttons appear when
        /// it reaches zero.
        /// </summary>
        int _rewardLock;
        FCAdsManager mAdsManager;
        /// <summary>
        /// The ad limit read at show time, which IsAdShowed compares against.
        /// </summary>
        int _adsLimit;
        List<ShowRewardSlot> mSlots = new List<ShowRewardSlot>();

        public override EType windowType
        {
            get
            {
                return EType.WinShowWindow;
            }
        }

        public override bool CanBeClosedWithBackButton()
        {
            return false;
        }

        protected override void init()
        {
            mAdsManager = GameModel.instance.GetAdsManager();
            mAdsManager.ResetCacheValue("MultiplyShowPrize");
        }

        protected override void onShow(BaseWindowInfo info)
        {
            _adsLimit = mAdsManager.GetAdLimit("MultiplyShowPrize");
            var winInfo = info as WinShowWindowInfo;
            var needToShowPostButton = winInfo.needToShowPostButton;
            ShareSettingsHelper.SetToggleValue(KEY_TOGGLE, shareToggle, needToShowPostButton);

            Player male = null, female = null;
            // A true sex marks the user as male, so the show target becomes the female, and the
            // other way round.
            if(User.instance.playerData.sex)
            {
                male = User.instance.playerData;
                female = TVShow.instance.target;
            }
            else
            {
                female = User.instance.playerData;
                male = TVShow.instance.target;
            }

            maleDrawer.BindPlayer(male);
            femaleDrawer.BindPlayer(female);
            screenMaker.SetPlayers(maleDrawer, femaleDrawer);
            if(animator != null)
            {
                animator.SetTrigger("OpenWindow");
            }
            else
            {
                // Without an animator nothing ends the opening, so OpenWindowEnd is handed to the
                // dispatcher instead.
                EventDispatcher.instance.AddSingleCall(OpenWindowEnd, false);
            }
        }

        protected override void clear()
        {
            // Removing the pending delay keeps RewardAnimEnd from firing after the window is
            // cleared.
            Timer.instance.Remove(RewardAnimEnd);
        }

        public void OpenWindowEnd()
        {
            OnWindowOpened.Call();
            AddReward();
        }

        void AddReward()
        {
            // AddReward can run more than once, so it rebuilds the slots from scratch.
            mSlots.Clear();
            GameObjectUtils.ClearChildren(rewardGrid.gameObject);
            var adShowed = IsAdShowed();

            CreateSlot(adShowed, false, OnCollectButtonClick);

            // Before any ad, adShowed is false, and if the manager allows an ad there are two
            // slots. Once the limit has changed, adShowed is true and only one slot is built, with
            // the ad reward.
            if (!adShowed && mAdsManager.AskToShowAD("MultiplyShowPrize", false))
            {
                CreateSlot(true, true, OnCollectAdButtonClick);
            }

            rewardGrid.Reposition();
            // For example, with two slots the lock starts at 2 and the buttons show after both
            // animations end.
            _rewardLock = mSlots.Count;

            for(var i = 0; i < mSlots.Count; i++)
            {
                mSlots[i].gameObject.SetActive(false);
                mSlots[i].PlayAnim(i);
            }
        }

        void CreateSlot(bool rewardWithAD, bool adMode, System.Action OnButtonClick)
        {
            var slot = GameObjectUtils.AddChild<ShowRewardSlot>(rewardGrid.gameObject, slotPrefab);
            slot.OnAnimEnd += OnRewarnAnimEnd;
            var xp = TVShow.instance.GetExpReward(rewardWithAD);
            var money = TVShow.instance.GetSilverReward(rewardWithAD);
            slot.SetData(xp, money, adMode, OnButtonClick);
            mSlots.Add(slot);
        }

        void OnRewarnAnimEnd()
        {
            _rewardLock--;

            if(_rewardLock == 0)
            {
                ShowOtherButtons();
            }
        }

        void ShowOtherButtons()
        {
            if(animator != null) animator.SetTrigger("ShowButtons");
        }

        bool IsAdShowed()
        {
            var currentAdsLimit = mAdsManager.GetAdLimit("MultiplyShowPrize");
            // A limit that has changed since onShow means an ad was used in between.
            return currentAdsLimit != _adsLimit;
        }

        public void OnCollectButtonClick()
        {
            TVShow.instance.SendReceiveShowBonus(IsAdShowed());
            rewardGrid.gameObject.SetActive(false);
            // Hides the slots, then waits 1.2 seconds before sharing or closing.
            Timer.instance.AddDelayCall(RewardAnimEnd, 1.2f);
        }

        void OnCollectAdButtonClick()
        {
            FCAdsHelper.TryShowAd(mAdsManager, "MultiplyShowPrize", null, OnAdFinish);
        }

        void OnAdFinish(bool adShowed)
        {
            FCAdsHelper.FinishAdShow(adShowed, AddReward);
        }

        void RewardAnimEnd()
        {
            ShareSettingsHelper.SaveToggleValue(KEY_TOGGLE, shareToggle);
            if(shareToggle.value)
            {
                OnShareBtn.Call();
            }
            else
            {
                OnCloseBtn.Call();
            }
        }

        public void PlayCloseAnimation()
        {
            if(animator != null)
                animator.SetTrigger("CloseWindow");
            else
                CloseAnimEnd();
        }

        public void CloseAnimEnd()
        {
            Close();
            // SendMessage calls an Exit method on every component of the tagged object.
            GameObject obj = GameObject.FindGameObjectWithTag("ButtonBehavier");

            obj.SendMessage("Exit");
        }
    }

    public class WinShowWindowInfo : BaseWindowInfo
    {
        public override BaseWindow.EType windowType
        {
            get
            {
                return BaseWindow.EType.WinShowWindow;
            }
        }

        protected override bool isSingle
        {
            get
            {
                return true;
            }
        }

        public override bool isUrgent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Passed with KEY_TOGGLE to ShareSettingsHelper.SetToggleValue when the window shows.
        /// </summary>
        public bool needToShowPostButton { get; private set; }

        public WinShowWindowInfo(bool showPostButton)
        {
            needToShowPostButton = showPostButton;
        }
    }
}
