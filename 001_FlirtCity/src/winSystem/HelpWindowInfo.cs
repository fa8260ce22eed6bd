/*
 * Opens the help window in one of two modes: isSupport selects the reported window type and, in
 * HelpWindow.onShow, the anchor set.
 */
namespace winSystem
{
	public class HelpWindowInfo : BaseWindowInfo
	{
		public bool isSupport { get; private set; }

		/// <summary>The support form or the help pages.</summary>
		public HelpWindowInfo(bool isSupport)
		{
			this.isSupport = isSupport;
		}

		public override BaseWindow.EType windowType { get { return (isSupport ? BaseWindow.EType.SupportWindow : BaseWindow.EType.HelpWindow); } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return false; } }
	}
}
