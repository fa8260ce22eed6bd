/*
 * Base for game windows: it shows and closes a window through an open/close animation and keeps
 * the info the window was shown with. Show stores the info, activates the object, calls onShow,
 * copies the sorting order to child panels and starts the open animation. Close raises
 * OnWinStartClosing and calls onClose, and once the close animation ends it clears state and
 * raises OnWinClose. A window counts as closed while it holds no info, and windows sort by that
 * info's priority.
 */
using UnityEngine;

namespace winSystem
{
    /// <summary>
    /// Base class for all windows used in game.
    /// </summary>
    public abstract class BaseWindow : BaseWindowToRegister, System.IComparable<BaseWindow>
    {
        /// <summary>
        /// These values feed BaseWindowInfo.priority, so moving or inserting a member changes the
        /// priority of every later one; Achievements is 16.
        /// </summary>
        public enum EType
        {
            None,

            ModalDialog,

            UpdateGameWindow,
            NotEnoughMoney,
            SupportWindow,
            MergeAccounts,
            HermitCreationWindow,
            FirstSessionDialog,
            BuyEnergy,
            WheelOfFortune,
            DailyBonus,
            Inbox,
            QuestComplete,
            QuestDialog,
            QuestWindow,
            LevelUp,
            Achievements,
            SpecialOfferWindow,
            StorageWindow,
            InviteFriendWindow,
            SpeedUpShowWindow,
            WinShowWindow,
            LoseShowWindow,
            ClothShopCloseWindow,
            BuyClosedShopWindow,
            UnlockWindow,
            RateUsWindow,
            HelpWindow,
            NewsWindow,
            CraftWindow,
            RoomUnlockWindow,
            UnlockHouseItemWindow,
            PurchaseResultWindow,
            HSSellWindow,
            CraftRawFound,
            SettingsWindow,
            SocialConnect,
            SwitchLocaleWindow,
            SellItemWindow,
            TranslateRate,
            TopAwardWindow,
        }

        private IOpenCloseAnimation mAnimation;
        private BaseWindowInfo mShowInfo = null;
        private bool mIsClosing = false;

        /// <summary>
        /// The value is -1 when no info is held, so closed windows sort before open ones.
        /// </summary>
        public int priority { get { return mShowInfo == null ? -1 : mShowInfo.priority; } }
        public virtual bool NeedToCloseOnSceneUnload() { return true; }

        public virtual bool CanBeClosedWithBackButton() { return true; }

        public int CompareTo(BaseWindow other)
        {
            if (priority < other.priority) return -1;
            else if (other.priority < priority) return 1;
            else return 0;
        }

        /**Show window and animate it
         */
        public virtual void Show(BaseWindowInfo info)
        {
            mAnimation = GetAnimationType();

            mShowInfo = info;
            mIsClosing = false;
            gameObject.SetActive(true);

            onShow(info);
            UpdatePanels();

            OpenAnimation();
        }

        /**Close window and animate it
         */
        public void Close()
        {
            // A second close, or a close on a window that was never shown, only logs an exception
            // and returns.
            if(isClosed || mIsClosing)
            {
                Debug.LogException(new System.Exception("[winSystem.BaseWindow] window is already closed"));
                return;
            }
            mIsClosing = true;
            SaveCalls.Call(OnWinStartClosing, this);

            onClose();

            CloseAnimation();
        }

        public virtual void TryClose()
        {
            Close();
        }

        /**Update window. Actual only for opened windows. 
         */
        public virtual void UpdateWindow() { }
        /**Immediatly close window if opened*/
        public void Terminate()
        {
            // Skips the close animation and both close events, so only onClearState runs.
            ClearState();
        }

        protected virtual bool isClosed { get { return mShowInfo == null; } }

        private void ClearState()
        {
            // onClearState runs while the info is still held, so subclasses can still read it.
            onClearState();
            gameObject.SetActive(false);
            mShowInfo = null;
            mIsClosing = false;
        }

        public System.Action<BaseWindow> OnWinStartClosing;
        public System.Action<BaseWindow> OnWinClose;

        protected void Awake()
        {
            init();
            // No info is held after init, so windows start inactive until they are shown.
            if (isClosed) gameObject.SetActive(false);
        }

        protected void OnDestroy()
        {
            clear();
        }

        public BaseWindowInfo GetInfo()
        {
            return mShowInfo;
        }

        public void UpdatePanels()
        {
            UIPanel panel = GetComponent<UIPanel>();
            if (panel != null)
            {
                // Child panels take the window panel's own sorting order, and nothing changes when
                // the window has no UIPanel.
                UpdatePanels(panel.sortingOrder);
            }
        }

        public virtual void UpdatePanels(int sortingOrder)
        {
            // The true flag includes inactive children, and the window's own panel is in the
            // result too.
            Component[] aPanels = GetComponentsInChildren(typeof(UIPanel), true);
            for (int i = 0; i < aPanels.Length; i++)
            {
                UIPanel curPanel = (UIPanel)aPanels[i];
                curPanel.sortingOrder = sortingOrder;
            }
        }



        #region protected members

        //window callbacks
        protected virtual void onShow(BaseWindowInfo info) { }
        protected virtual void init() { }
        protected virtual void clear() { }
        protected virtual void onClose() { }
        protected virtual void onClearState() { }



        #endregion



        #region BaseWindowToRegister

        public override BaseWindow GetWindowInstance()
        {
            return this;
        }

        #endregion


        #region Animation virtuals

        protected virtual IOpenCloseAnimation GetAnimationType()
        {
            IOpenCloseAnimation anim;
            anim = this.GetComponent<IOpenCloseAnimation>();
            // A window without an animation component gets a DefaultAnimation added, which later
            // Show calls then find through GetComponent.
            if (anim == null)
            {
                anim = this.gameObject.AddComponent<DefaultAnimation>();
            }
            return anim;
        }
        protected virtual void OpenAnimation()
        {
            mAnimation.Show(OnShowAnimFinished);
        }
        protected virtual void CloseAnimation()
        {
            mAnimation.Close(OnCloseAnimFinished);
        }

        protected virtual void OnShowAnimFinished() { }
        protected virtual void OnCloseAnimFinished()
        {
            // State is cleared before OnWinClose runs, so listeners see a closed window.
            ClearState();
            SaveCalls.Call(OnWinClose, this);
        }

        #endregion
    }
}
