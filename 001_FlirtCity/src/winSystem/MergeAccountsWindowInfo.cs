namespace winSystem
{
	/// <summary>
	/// The two profiles the player chooses between when a social account already has progress.
	/// </summary>
	public class MergeAccountsWindowInfo : BaseWindowInfo
	{
		public PlayerToMerge hermitPlayer { get; private set; }
		public PlayerToMerge socialPlayer { get; private set; }

		public void SetInfo(PlayerToMerge hermitPlayer, PlayerToMerge socialPlayer)
		{
			this.hermitPlayer = hermitPlayer;
			this.socialPlayer = socialPlayer;
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.MergeAccounts; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return true; } }
	}
}
