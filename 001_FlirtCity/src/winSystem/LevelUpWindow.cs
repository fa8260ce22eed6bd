using UnityEngine;

namespace winSystem
{
	/// <summary>
	/// The window of a new level (NewLevelInfo): the level and its rewards. Taking them flies the
	/// rewards into the top panel and asks the server for the level's bonus (receiveLevelUp).
	/// </summary>
	public class LevelUpWindow : BaseWindow
	{
		public UILabel levelLabel;
		public RewardPanel rewardPanel;

		private NewLevelInfo mInfo;

		public override EType windowType { get { return EType.LevelUp; } }

		public NewLevelInfo info { get { return mInfo; } }

		protected override void onShow(BaseWindowInfo info)
		{
			mInfo = (NewLevelInfo)info;
			levelLabel.text = mInfo.level.ToString();
			rewardPanel.ShowData(mInfo.rewards);
		}

		public void OnOkClick()
		{
			if (mInfo != null)
			{
				if (mInfo.rewards.Count > 0)
				{
					TopPanelChangeAnimHelper.AnimUserResources(transform.position, mInfo.rewards, null);
				}
				SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.receiveLevelUp, null, mInfo.level);
			}
			Close();
		}

		protected override void onClearState()
		{
			mInfo = null;
		}
	}
}
