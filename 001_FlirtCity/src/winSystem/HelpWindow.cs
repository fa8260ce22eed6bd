namespace winSystem
{
	/// <summary>
	/// The help window and, as SupportWindow, the support form (HelpWindowInfo.isSupport): the same
	/// SupportWindowContent laid out on the anchors of each, with the content's description.
	/// </summary>
	public class HelpWindow : BaseWindow
	{
		public SupportWindowContent content;
		public SupportWindowAnchors supportAnchors;
		public SupportWindowAnchors helpAnchors;

		public override EType windowType { get { return EType.HelpWindow; } }

		protected override void onShow(BaseWindowInfo info)
		{
			// A null tag leaves the content its own description.
			content.UpdateContent(((HelpWindowInfo)info).isSupport ? supportAnchors : helpAnchors, null);
		}
	}
}
