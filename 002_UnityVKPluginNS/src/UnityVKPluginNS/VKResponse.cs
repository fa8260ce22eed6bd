using SimpleJSON;

namespace UnityVKPluginNS
{
	/// <summary>
	/// The "response" part of a VK API answer. Made from the parsed node, or from the answer text
	/// when no node is given.
	/// </summary>
	public class VKResponse
	{
		private readonly string mText;
		private readonly JSONNode mJson;

		public VKResponse(string text, JSONNode json)
		{
			mText = text;
			mJson = (ReferenceEquals(json, null) && !string.IsNullOrEmpty(text)) ? JSON.Parse(text) : json;
		}

		public JSONNode json { get { return mJson; } }

		public override string ToString()
		{
			return ReferenceEquals(mJson, null) ? (mText ?? string.Empty) : mJson.ToString();
		}
	}
}
