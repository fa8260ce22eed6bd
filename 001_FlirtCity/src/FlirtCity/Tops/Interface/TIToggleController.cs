/*
 * Tracks which of two tables is selected and raises an event when a click changes the selection.
 * Changelabels stores the pair and sets both labels. Clicks on the already selected toggle do
 * nothing, and the selection marks follow isFirstTab.
 */
using System;
using UnityEngine;

using FlirtCity.Tops.Logic;

namespace FlirtCity.Tops.Interface
{
	/// <summary>
	/// The two toggles above a top's list: the current table, and the friends' table (global top)
	/// or the previous round (challenge). A second table known to be empty is not switched to.
	/// </summary>
	public class TIToggleController : MonoBehaviour
	{
		private const string KEY_CURRENT = "ET_TOPS_CURRENT";
		private const string KEY_FRIENDS = "ET_TOPS_FRIENDS";
		private const string KEY_PREVIOUS = "ET_TOPS_PREVIOUS";

		public UILabel firstLabel;
		public UILabel secondLabel;
		public GameObject firstSelectedView;
		public GameObject secondSelectedView;

		public event Action OnFirstToggleSelected;
		public event Action OnSecondToggleSelected;
		public event Action OnEmptySecondToggleClick;

		/// <summary>
		/// The first table is selected until a click or the isFirstTab setter changes it.
		/// </summary>
		private bool mIsFirstTab = true;
		private TLCategoryPair mPair;

		public bool isFirstTab
		{
			get { return mIsFirstTab; }
			set
			{
				mIsFirstTab = value;
				UpdateView();
			}
		}

		public void Changelabels(TLCategoryPair pair)
		{
			mPair = pair;
			if (firstLabel != null)
			{
				firstLabel.text = Singleton<FCLocalization>.instance.GetStr(KEY_CURRENT);
			}
			if (secondLabel != null)
			{
				secondLabel.text = Singleton<FCLocalization>.instance.GetStr(pair.isChallenge ? KEY_PREVIOUS : KEY_FRIENDS);
			}
		}

		public void OnFirstToggleClick()
		{
			if (mIsFirstTab)
			{
				return;
			}
			// Set before the event, so its handlers already read the new tab.
			isFirstTab = true;
			SaveCalls.Call(OnFirstToggleSelected);
		}

		public void OnSecondToggleClick()
		{
			// Checked before the tab test: a loaded, empty second table only raises
			// OnEmptySecondToggleClick, even while it is selected; a second table not yet loaded
			// is switched to.
			if (mPair != null && mPair.secondCategory.loaded && mPair.secondCategory.players.Count == 0)
			{
				SaveCalls.Call(OnEmptySecondToggleClick);
				return;
			}
			if (!mIsFirstTab)
			{
				return;
			}
			isFirstTab = false;
			SaveCalls.Call(OnSecondToggleSelected);
		}

		private void UpdateView()
		{
			if (firstSelectedView != null)
			{
				firstSelectedView.SetActive(mIsFirstTab);
			}
			if (secondSelectedView != null)
			{
				secondSelectedView.SetActive(!mIsFirstTab);
			}
		}
	}
}
