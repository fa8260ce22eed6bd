namespace winSystem
{
	/// <summary>
	/// Data for a quest window (tasks or completion): the quest shown.
	/// </summary>
	public class QuestInfo : BaseWindowInfo
	{
		public Quests.Data quest;
		private BaseWindow.EType mType;

		public QuestInfo(BaseWindow.EType type, Quests.Data quest)
		{
			mType = type;
			this.quest = quest;
		}

		public override BaseWindow.EType windowType
		{
			get { return mType; }
		}

		protected override bool isSingle
		{
			get { return true; }
		}

		public override bool isUrgent
		{
			get { return false; }
		}
	}
}
