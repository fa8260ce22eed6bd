/*
 * Fills two columns of labels from MergeAccountsWindowInfo, one per profile, then waits for one of
 * three buttons. Listeners subscribe to the events on the window itself, since the info carries
 * only the two profiles. Each click handler raises its event before calling Close, so subscribers
 * run while the window is still open.
 */
using System;
using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// Shows the anonymous (hermit) profile beside the social account's profile. The player keeps
	/// one of them or discards the join; each choice raises its event and closes the window.
	/// </summary>
	public class MergeAccountsWindow : BaseWindow
	{
		public UILabel hermitLevelLabel;
		public UILabel hermitSilverLabel;
		public UILabel hermitGoldLabel;
		public UILabel hermitDateLabel;
		public UILabel socialLevelLabel;
		public UILabel socialSilverLabel;
		public UILabel socialGoldLabel;
		public UILabel socialDateLabel;

		public event Action OnAnonymousSelected;
		public event Action OnSocialSelected;
		public event Action OnDiscard;

		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.MergeAccounts; }
		}

		protected override void onShow(BaseWindowInfo info)
		{
			// Any other info type leaves every label as the prefab set it.
			MergeAccountsWindowInfo mergeInfo = info as MergeAccountsWindowInfo;
			if (mergeInfo == null)
				return;

			FillPlayer(mergeInfo.hermitPlayer, hermitLevelLabel, hermitSilverLabel, hermitGoldLabel, hermitDateLabel);
			FillPlayer(mergeInfo.socialPlayer, socialLevelLabel, socialSilverLabel, socialGoldLabel, socialDateLabel);
		}

		/// <summary>
		/// A null profile skips its whole column, and a null label skips only its own field. The
		/// date is written as day.month.year hour:minute.
		/// </summary>
		private static void FillPlayer(PlayerToMerge player, UILabel level, UILabel silver, UILabel gold, UILabel date)
		{
			if (player == null)
				return;
			SetText(level, player.level.ToString());
			SetText(silver, player.silver.ToString());
			SetText(gold, player.gold.ToString());
			SetText(date, player.lastModifiedTime.ToString("dd.MM.yyyy HH:mm"));
		}

		private static void SetText(UILabel label, string text)
		{
			if (label != null)
				label.text = text;
		}

		public void OnClickAnonymous()
		{
			SaveCalls.Call(OnAnonymousSelected);
			Close();
		}

		public void OnClickSocial()
		{
			SaveCalls.Call(OnSocialSelected);
			Close();
		}

		public void OnClickDiscard()
		{
			SaveCalls.Call(OnDiscard);
			Close();
		}

		/// <summary>
		/// Returning false keeps this window open when a scene unloads.
		/// </summary>
		public override bool NeedToCloseOnSceneUnload()
		{
			return false;
		}
	}
}
