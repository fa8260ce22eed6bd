using System;
using Show.Network;

namespace ShowLogic
{
	/// <summary>
	/// The show's states and hand-overs: a type is selected and rivals are asked for (TargetSelect),
	/// a rival is chosen and the show starts on the server (Show), the start animation ends
	/// (Battle, where actions play), the final action ends it (ShowFinished).
	/// </summary>
	public class TVShowPresenter
	{
		public enum EState
		{
			None,
			TargetSelect,
			Show,
			Battle,
			ShowFinished
		}

		public event Action OnTargetsReceive;
		public event Action OnShowStart;
		public event Action OnStartShowAnimEndEvent;
		public event Action OnActionFinished;
		public event Action OnUserTurn;

		readonly TVShowServerOperations mServerOperations;
		readonly TVShowTargets mTargets;
		readonly TargetSelectPresenter mTSPresenter;
		MainShowPresenter mMSPresenter;

		EState mState;
		bool mControlledMode;
		Action mOnBattleStarted;

		public TVShowPresenter()
		{
			mServerOperations = new TVShowServerOperations();
			mServerOperations.OnStartShow += OnShowStartedOnServer;
			mServerOperations.OnTurnReceived += UpdateShow;
			mServerOperations.OnRequestFailed += OnRequestFailed;

			mTargets = new TVShowTargets();
			mTargets.OnTargetsUpdate += OnTargetsUpdate;

			mTSPresenter = new TargetSelectPresenter(mTargets, OnTargetChosen, OnTargetSelectFinished);

			showType = ShowType.Classic;
			CreateMSPresenter();
		}

		public EState state
		{
			get { return mState; }
		}

		public int showType { get; private set; }

		public TVShowTargets targets
		{
			get { return mTargets; }
		}

		public bool hasActiveShow
		{
			get { return mState == EState.Show || mState == EState.Battle; }
		}

		public MainShowPresenter GetMSPresenter()
		{
			return mMSPresenter;
		}

		public TargetSelectPresenter GetTSPresenter()
		{
			return mTSPresenter;
		}

		public void Reset()
		{
			mState = EState.None;
			mControlledMode = false;
			mOnBattleStarted = null;
			mTargets.Clear();
			mTSPresenter.Reset();
			mMSPresenter.Reset();
		}

		/// <summary>
		/// A quiz gets its own main presenter; the rivals for the type are asked for at once.
		/// </summary>
		public void SelectType(int type)
		{
			if (type != showType)
			{
				showType = type;
				CreateMSPresenter();
			}

			mState = EState.TargetSelect;
			mServerOperations.GetTargets(type);
		}

		/// <summary>
		/// Friends of the other sex that can be chosen instead of the offered rivals.
		/// </summary>
		public void RequestFriendTargets()
		{
			mServerOperations.GetFriendTargets(showType);
		}

		public void OnShowSceneLoadFinish(TVShowObjectLoadingManager loadingManager)
		{
			mTSPresenter.SetLoadingManager(loadingManager);
		}

		public void UpdateShow()
		{
			mMSPresenter.UpdateShow();
		}

		/// <summary>
		/// The show is driven from outside (a guide); the callback runs once the battle starts.
		/// </summary>
		public void SwitchOnControlledMode(Action onBattleStarted)
		{
			mControlledMode = true;
			mOnBattleStarted = onBattleStarted;
			if (mState == EState.Battle)
				CallBattleStarted();
		}

		public void SetShowMenuVisibility(bool value)
		{
			mMSPresenter.SetShowMenuVisibility(value);
		}

		public void SetPause(bool value)
		{
			mMSPresenter.SetPause(value);
		}

		/// <summary>
		/// Start animations of the target select and of the main show are over: the menu shows.
		/// </summary>
		public void AllStartAnimationsEnd()
		{
			SetShowMenuVisibility(true);
			UpdateShow();
		}

		void CreateMSPresenter()
		{
			if (mMSPresenter != null)
			{
				mMSPresenter.OnShowStartAnimEnd -= OnStartShowAnimEnd;
				mMSPresenter.OnActionFinished -= OnActionFinishedCall;
				mMSPresenter.OnUserTurn -= OnUserTurnCall;
				mMSPresenter.OnShowFinish -= OnShowFinish;
				mMSPresenter.OnUpdate -= UpdateShow;
				mMSPresenter.Reset();
			}

			Func<EState> getState = GetState;
			Func<bool> isControlled = IsControlledMode;
			if (showType == ShowType.Quiz)
				mMSPresenter = new QuizShowPresenter(mServerOperations, getState, isControlled);
			else
				mMSPresenter = new MainShowPresenter(mServerOperations, getState, isControlled);

			mMSPresenter.Reset();
			mMSPresenter.OnShowStartAnimEnd += OnStartShowAnimEnd;
			mMSPresenter.OnActionFinished += OnActionFinishedCall;
			mMSPresenter.OnUserTurn += OnUserTurnCall;
			mMSPresenter.OnShowFinish += OnShowFinish;
			mMSPresenter.OnUpdate += UpdateShow;
		}

		EState GetState()
		{
			return mState;
		}

		bool IsControlledMode()
		{
			return mControlledMode;
		}

		void OnTargetsUpdate()
		{
			SaveCalls.Call(OnTargetsReceive);
		}

		/// <summary>
		/// The main show takes the rival and the start is sent to the server.
		/// </summary>
		void OnTargetChosen(TVShowTarget target)
		{
			if (mState != EState.TargetSelect)
				return;

			mMSPresenter.StartShow(target.playerInfo);
			mState = EState.Show;
			mServerOperations.StartShow(showType, target.playerInfo.id);
		}

		/// <summary>
		/// The server refused the start (energy, level, target): the choice is undone, so another
		/// target may be chosen.
		/// </summary>
		void OnRequestFailed(int errorCode)
		{
			if (mState != EState.Show || mMSPresenter.players.Count > 0)
				return;

			mState = EState.TargetSelect;
			mTSPresenter.Reset();
		}

		void OnShowStartedOnServer()
		{
			SaveCalls.Call(OnShowStart);
		}

		/// <summary>
		/// Target select is over: the main show plays its start animation.
		/// </summary>
		void OnTargetSelectFinished()
		{
			if (mState != EState.Show)
				return;

			mMSPresenter.PlayStartAnimation();
		}

		void OnStartShowAnimEnd()
		{
			if (mState == EState.Show)
			{
				mState = EState.Battle;
				if (mControlledMode)
					CallBattleStarted();
			}
			SaveCalls.Call(OnStartShowAnimEndEvent);
			UpdateShow();
		}

		void CallBattleStarted()
		{
			Action onBattleStarted = mOnBattleStarted;
			mOnBattleStarted = null;
			SaveCalls.Call(onBattleStarted);
		}

		void OnShowFinish()
		{
			mState = EState.ShowFinished;
		}

		void OnActionFinishedCall()
		{
			SaveCalls.Call(OnActionFinished);
		}

		void OnUserTurnCall()
		{
			SaveCalls.Call(OnUserTurn);
		}
	}
}
