using System.Collections.Generic;

namespace winSystem
{
	/// <summary>
	/// Shows the news one page at a time: title, text and an optional button that goes by the news'
	/// shortcut. Closing marks the news shown.
	/// </summary>
	public class NewsWindow : BaseWindow
	{
		public UILabel titleLabel;
		public UILabel descriptionLabel;
		public UILabel buttonLabel;
		public UITexture image;
		public UILabel pageLabel;
		public UnityEngine.GameObject actionButton;

		private NewsWindowInfo mInfo;
		private IList<UserNews.Data> mPages = new List<UserNews.Data>();
		private int mPage;

		public override EType windowType { get { return EType.NewsWindow; } }
		public int pagesCount { get { return mPages.Count; } }
		public UserNews.Data currentPage { get { return mPage < mPages.Count ? mPages[mPage] : null; } }

		protected override void onShow(BaseWindowInfo info)
		{
			SetInfo((NewsWindowInfo)info);
		}

		/// <summary>
		/// New news while the window is open replace the pages and start again at the first.
		/// </summary>
		public void UpdateWithNewInfo(NewsWindowInfo info)
		{
			SetInfo(info);
		}

		private void SetInfo(NewsWindowInfo info)
		{
			mInfo = info;
			mPages = info.news.GetCanShowData();
			mPage = 0;
			ShowPage();
		}

		public void NextPage()
		{
			if (mPage + 1 < mPages.Count)
			{
				mPage++;
				ShowPage();
			}
			else
			{
				Close();
			}
		}

		public void PrevPage()
		{
			if (mPage > 0)
			{
				mPage--;
				ShowPage();
			}
		}

		public void OnActionButtonClick()
		{
			UserNews.Data page = currentPage;
			Close();
			if (page != null && !string.IsNullOrEmpty(page.buttonAction))
			{
				Singleton<SceneTeleporter>.instance.GoByShortcut(page.buttonAction);
			}
		}

		private void ShowPage()
		{
			UserNews.Data page = currentPage;
			if (page == null) return;
			if (titleLabel != null) titleLabel.text = page.title;
			if (descriptionLabel != null) descriptionLabel.text = page.description;
			if (pageLabel != null) pageLabel.text = (mPage + 1) + "/" + mPages.Count;
			bool hasButton = !string.IsNullOrEmpty(page.buttonMessage);
			if (actionButton != null) actionButton.SetActive(hasButton);
			if (buttonLabel != null) buttonLabel.text = page.buttonMessage;
		}

		protected override void onClose()
		{
			if (mInfo != null) mInfo.news.OnDataShowed();
		}

		protected override void onClearState()
		{
			mInfo = null;
			mPages = new List<UserNews.Data>();
			mPage = 0;
		}
	}
}
