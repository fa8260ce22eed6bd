using System;

namespace winSystem
{
	/// <summary>
	/// One button of a modal dialog: its text tag, what it does, whether pressing it closes the
	/// dialog, and its color.
	/// </summary>
	public class ModalDialogButtonData
	{
		public enum EColor
		{
			Green,
			Red,
			Blue,
		}

		public string labelTag { get; private set; }
		public Action onClick { get; private set; }
		public bool closeWindow { get; private set; }
		public EColor color { get; private set; }
		/// <summary>The label is shown as given instead of being looked up as a tag.</summary>
		public bool localized { get; private set; }

		public ModalDialogButtonData(string labelTag, Action onClick, bool closeWindow, EColor color, bool localized)
		{
			this.labelTag = labelTag;
			this.onClick = onClick;
			this.closeWindow = closeWindow;
			this.color = color;
			this.localized = localized;
		}

		public string GetLabel()
		{
			return localized ? labelTag : Singleton<FCLocalization>.instance.GetStr(labelTag);
		}
	}
}
