/*
 * Carries an image URL, an update-now flag and text lines for the update window, which is single
 * and urgent.
 */
namespace winSystem
{
	public class UpdateGameWindowInfo : BaseWindowInfo
	{
		public string imgUrl { get; private set; }
		public bool updateNow { get; private set; }
		/// <summary>One text line per slot of the window.</summary>
		public string[] info { get; private set; }

		public UpdateGameWindowInfo(string imgUrl, bool updateNow, params string[] info)
		{
			this.imgUrl = imgUrl;
			this.updateNow = updateNow;
			// A null array becomes empty, so readers need no null check.
			this.info = info ?? new string[0];
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.UpdateGameWindow; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return true; } }
	}
}
