namespace winSystem
{
	/// <summary>
	/// A message with one or two buttons. Urgent: it opens over every other window. Two dialogs with
	/// the same text and kind are the same context, so the later one replaces the waiting one.
	/// </summary>
	public class ModalDialogInfo : BaseWindowInfo
	{
		public string textTag { get; private set; }
		public ModalDialogButtonData button1 { get; private set; }
		public ModalDialogButtonData button2 { get; private set; }
		/// <summary>The text is shown as given instead of being looked up as a tag.</summary>
		public bool localized { get; private set; }
		public bool errorWindow { get; private set; }

		public ModalDialogInfo(string textTag, ModalDialogButtonData button1, ModalDialogButtonData button2 = null,
			bool localized = false, bool errorWindow = false)
		{
			this.textTag = textTag;
			this.button1 = button1;
			this.button2 = button2;
			this.localized = localized;
			this.errorWindow = errorWindow;
		}

		public string GetText()
		{
			return localized ? textTag : Singleton<FCLocalization>.instance.GetStr(textTag);
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.ModalDialog; } }

		protected override bool isSingle { get { return false; } }

		public override bool isUrgent { get { return true; } }

		protected override bool isEqual(BaseWindowInfo info)
		{
			ModalDialogInfo other = info as ModalDialogInfo;
			return other != null && other.textTag == textTag && other.errorWindow == errorWindow;
		}
	}
}
