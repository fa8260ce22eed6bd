namespace winSystem
{
	/// <summary>
	/// Shows the first-session dialog driven by the given presenter; one such dialog at a time.
	/// </summary>
	public class FirstSessionInfo : BaseWindowInfo
	{
		public readonly IFirstSessionDialogPresenter presenter;

		public FirstSessionInfo(IFirstSessionDialogPresenter presenter)
		{
			this.presenter = presenter;
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.FirstSessionDialog; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return true; } }
	}
}
