namespace winSystem
{
	/// <summary>
	/// Opens the special offer window; only one can be queued.
	/// </summary>
	public class SpecialOfferWindowInfo : BaseWindowInfo
	{
		public override BaseWindow.EType windowType
		{
			get { return BaseWindow.EType.SpecialOfferWindow; }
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
