/*
 * Award window shown for a finished top. It switches between a has-reward and a no-reward layout,
 * picks localized title and button keys to match, writes the place into every place label and
 * relays the collect click. init creates the icon and a single reward panel. onShow fills them
 * from a TIAwardWinInfo. onClearState drops that info, so a click after clearing only closes the
 * window.
 */
using UnityEngine;

using winSystem;

namespace FlirtCity.Tops.Interface.Award
{
	public class TIAwardWindow : BaseWindow
	{
		private const string HAS_REWARD_TITLE = "ET_TOPS_AWARD_TITLE_HAS_REWARD";
		private const string NO_REWARD_TITLE = "ET_TOPS_AWARD_TITLE_NO_REWARD";
		private const string HAS_REWARD_BUTTON = "ET_TOPS_AWARD_GET";
		private const string NO_REWARD_BUTTON = "ET_OK";

		public GameObject iconRoot;
		public GameObject iconPrefab;

		public UILabel title;
		public UILabel challengeName;
		public UILabel[] placeValueLabels;
		public UITable[] placeValueTables;
		public UILabel buttonLabel;

		public GameObject rewardRoot;
		public RewardPanel rewardPrefab;
		public GameObject hasRewardView;
		public GameObject noRewardView;

		public LocalizationObject locObject;

		private RewardPanel _rewardPanel;
		private TIAwardWinInfo _info;

		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.TopAwardWindow; }
		}

		protected override void init()
		{
			GameObjectUtils.AddChild(iconRoot, iconPrefab, true, true);
			_rewardPanel = GameObjectUtils.AddChild<RewardPanel>(rewardRoot, rewardPrefab);
		}

		protected override void onShow(BaseWindowInfo info)
		{
			base.onShow(info);
			_info = info as TIAwardWinInfo;

			// One flag drives both views, both localization keys and whether the reward panel is
			// filled.
			bool hasReward = _info.hasReward;
			hasRewardView.SetActive(hasReward);
			noRewardView.SetActive(!hasReward);

			challengeName.text = _info.challengeTitle;

			string titleKey = hasReward ? HAS_REWARD_TITLE : NO_REWARD_TITLE;
			locObject.SetLabelKey(string.Empty, title, titleKey);

			string buttonKey = hasReward ? HAS_REWARD_BUTTON : NO_REWARD_BUTTON;
			locObject.SetLabelKey(string.Empty, buttonLabel, buttonKey);

			if (hasReward)
				_rewardPanel.ShowData(_info.reward);

			// The same place number goes into every label, for example "3" for third place.
			foreach (var l in placeValueLabels)
				l.text = _info.place.ToString();

			// The tables are repositioned after their labels change so that their layout follows
			// the new text.
			foreach (var t in placeValueTables)
				t.Reposition();
		}

		protected override void onClearState()
		{
			_info = null;
		}

		public void OnCollectButtonClick()
		{
			if (_info != null)
			{
				if (_info.hasReward)
				{
					var rewardList = _info.reward;

					// The reward animation starts from the window's position and is skipped when
					// there is no reward. The onGetReward callback runs in both cases, so a
					// no-reward award still reaches the manager.
					TopPanelChangeAnimHelper.AnimUserResources(transform.position, rewardList, null);
				}

				SaveCalls.Call(_info.onGetReward);
			}

			// Closes even when no info is set.
			Close();
		}
	}
}
