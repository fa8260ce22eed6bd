using System;
using System.Collections.Generic;
using UnityEngine;
using ShowLogic;

namespace Show.View.TargetSelect
{
	/// <summary>
	/// The rivals' cards: one TargetChooseInfo per offered target, easiest first; a card without a
	/// target offers to invite a friend. A click chooses the target in the presenter.
	/// </summary>
	public class TargetSelectContainerView : MonoBehaviour
	{
		public TargetChooseInfo[] targetInfos;

		public event Action OnTargetsUpdate;
		public event Action<int> OnTargetChooseStartEvent;
		public event Action<int> OnTargetChooseEndEvent;
		public event Action OnAnimEnd;

		TargetSelectPresenter mPresenter;
		int mChosenIndex = -1;

		public void Init(TargetSelectPresenter presenter)
		{
			mPresenter = presenter;
			mPresenter.OnTargetsUpdate += ShowTargets;

			for (int i = 0; i < targetInfos.Length; i++)
			{
				targetInfos[i].Init(presenter);
				targetInfos[i].OnSelectAnimEnd += OnSelectAnimEnd;
			}

			ShowTargets();
		}

		public void Clear()
		{
			if (mPresenter != null)
				mPresenter.OnTargetsUpdate -= ShowTargets;

			for (int i = 0; i < targetInfos.Length; i++)
				targetInfos[i].OnSelectAnimEnd -= OnSelectAnimEnd;
		}

		void OnDestroy()
		{
			Clear();
		}

		void ShowTargets()
		{
			IList<TVShowTarget> targets = mPresenter.GetTargets();
			for (int i = 0; i < targetInfos.Length; i++)
			{
				TVShowTarget target = i < targets.Count ? targets[i] : null;
				targetInfos[i].ShowData(target, i, OnTargetClick);
			}
			SaveCalls.Call(OnTargetsUpdate);
		}

		void OnTargetClick(int index)
		{
			if (!mPresenter.ChooseTarget(index))
				return;

			mChosenIndex = index;
			SaveCalls.Call(OnTargetChooseStartEvent, index);

			// A card without a select animation ended its animation before the click came here.
			if (index < targetInfos.Length && targetInfos[index].selectAnim == null)
				OnSelectAnimEnd(targetInfos[index]);
		}

		/// <summary>
		/// Only the chosen card's select animation ends the choice; the other cards hide.
		/// </summary>
		void OnSelectAnimEnd(TargetChooseInfo info)
		{
			if (mChosenIndex < 0 || Array.IndexOf(targetInfos, info) != mChosenIndex)
				return;

			for (int i = 0; i < targetInfos.Length; i++)
			{
				if (i != mChosenIndex)
					targetInfos[i].Reset();
			}

			SaveCalls.Call(OnTargetChooseEndEvent, mChosenIndex);
			SaveCalls.Call(OnAnimEnd);
		}
	}
}
