using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// The help pages from getHelpContent: an array of {"title", "text"} entries. The help button shows
/// only once there are pages.
/// </summary>
public class HelpInfo : Singleton<HelpInfo>
{
	public class Page
	{
		public string title;
		public string text;
	}

	private List<Page> mPages = new List<Page>();

	public bool hasData { get { return mPages.Count > 0; } }

	public void Parse(JSONNode json)
	{
		mPages.Clear();
		if (json == null)
			return;
		for (int i = 0; i < json.Count; i++)
		{
			Page page = new Page();
			page.title = json[i]["title"].Value;
			page.text = json[i]["text"].Value;
			mPages.Add(page);
		}
	}
}
