using SimpleJSON;
using guidance;

namespace tutorial
{
	/// <summary>
	/// The text a tutorial step shows in its message window: the localization key of the text and
	/// where the window sits.
	/// </summary>
	public class MessageData
	{
		public string textKey;
		public GuideJSON.EPos pos = GuideJSON.EPos.center;

		/// <summary>
		/// { "text": key, "pos": "top" | "bottom" | ... }; without "pos" the
		/// window is centred.
		/// </summary>
		public static MessageData Parse(JSONNode json)
		{
			MessageData data = new MessageData();
			data.textKey = json["text"].Value;
			if (JsonUtils.HasKey(json, GuideJSON.KEY_POSITION))
			{
				data.pos = GuideJSON.ToPos(json[GuideJSON.KEY_POSITION].Value);
			}
			return data;
		}

		public string text
		{
			get { return Singleton<FCLocalization>.instance.GetStr(textKey); }
		}
	}
}
