namespace winSystem
{
	/// <summary>
	/// The window of a completed quest: its tasks and rewards, and the button that takes the reward.
	/// </summary>
	public class QuestCompleteWindow : QuestWindow
	{
		public override EType windowType
		{
			get { return EType.QuestComplete; }
		}

		public void OnGetRewardClick()
		{
			Singleton<Quests>.instance.ReceiveReward(quest);
			Close();
		}
	}
}
