/*
 * Passes the news store to NewsWindow, which takes the showable pages at opening and marks the
 * news shown on close.
 */
namespace winSystem
{
	public class NewsWindowInfo : BaseWindowInfo
	{
		public UserNews news { get; private set; }

		public NewsWindowInfo(UserNews news)
		{
			this.news = news;
		}

		public override BaseWindow.EType windowType { get { return BaseWindow.EType.NewsWindow; } }

		protected override bool isSingle { get { return true; } }

		public override bool isUrgent { get { return false; } }
	}
}
