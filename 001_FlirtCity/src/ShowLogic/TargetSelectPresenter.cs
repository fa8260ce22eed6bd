using System;
using System.Collections.Generic;

namespace ShowLogic
{
	/// <summary>
	/// Target select part of the show: the offered rivals, the choice of one (which starts the
	/// show on the server) and the hand-over to the main show once the select animation ended.
	/// </summary>
	public class TargetSelectPresenter
	{
		readonly TVShowTargets mTargets;
		readonly Action<TVShowTarget> mOnTargetChosen;
		readonly Action mOnFinishAnimEnd;

		TVShowObjectLoadingManager mLoadingManager;

		public event Action OnTargetsUpdate;
		public event Action<int> OnTargetChosen;

		public TVShowTarget chosenTarget { get; private set; }
		public int chosenIndex { get; private set; }

		public TargetSelectPresenter(TVShowTargets targets, Action<TVShowTarget> onTargetChosen, Action onFinishAnimEnd)
		{
			mTargets = targets;
			mOnTargetChosen = onTargetChosen;
			mOnFinishAnimEnd = onFinishAnimEnd;
			mTargets.OnTargetsUpdate += OnTargetsUpdateCall;
			Reset();
		}

		public IList<TVShowTarget> GetTargets()
		{
			return mTargets.targets;
		}

		public void Reset()
		{
			chosenTarget = null;
			chosenIndex = -1;
		}

		/// <summary>
		/// Only the first choice counts; later ones are ignored until Reset.
		/// </summary>
		public bool ChooseTarget(int index)
		{
			return Choose(mTargets.Get(index), index);
		}

		public bool ChooseFriendTarget(int index)
		{
			return Choose(mTargets.GetFriend(index), index);
		}

		bool Choose(TVShowTarget target, int index)
		{
			if (target == null || chosenTarget != null)
				return false;

			chosenTarget = target;
			chosenIndex = index;
			SaveCalls.Call(OnTargetChosen, index);
			SaveCalls.Call(mOnTargetChosen, target);
			return true;
		}

		/// <summary>
		/// The select animation ended and the rivals' views are loaded.
		/// </summary>
		public void OnFinishAnimEnd()
		{
			SaveCalls.Call(mOnFinishAnimEnd);
		}

		public void SetLoadingManager(TVShowObjectLoadingManager loadingManager)
		{
			mLoadingManager = loadingManager;
		}

		/// <summary>
		/// Lets the scene wait for a target's view; without a loading manager nothing waits.
		/// </summary>
		public void TryToRegisterLoadableObject(ILoadable obj)
		{
			if (mLoadingManager != null && obj != null)
				mLoadingManager.TryToRegisterLoadableObject(obj);
		}

		void OnTargetsUpdateCall()
		{
			SaveCalls.Call(OnTargetsUpdate);
		}
	}
}
