using SimpleJSON;

namespace dlc
{
	/// <summary>
	/// What the config says about one bundle: its category, version, size in bytes and the url it
	/// downloads from (absolute, or relative to the game server). Stored as a JSON string.
	/// </summary>
	public class BundleMeta
	{
		/// <summary>
		/// Which loading step needs the bundle: the first-session bundles of each sex, the rest of
		/// the first session, or everything else.
		/// </summary>
		public enum ECategory
		{
			FirstSessionMale,
			FirstSessionFemale,
			FirstSession,
			Common,
		}

		private const string KEY_CATEGORY = "category";
		private const string KEY_VERSION = "version";
		private const string KEY_SIZE = "size";
		private const string KEY_URL = "url";

		public BundleMeta(string name, ECategory category, int version, int size, string url)
		{
			this.name = name;
			this.category = category;
			this.version = version;
			this.size = size;
			this.url = url;
		}

		public string name { get; private set; }
		public ECategory category { get; private set; }
		public int version { get; private set; }
		public int size { get; private set; }
		public string url { get; private set; }

		/// <summary>
		/// Reads a meta given either as a JSON object or as a string holding one. An unknown
		/// category counts as Common.
		/// </summary>
		public static BundleMeta Parse(string name, JSONNode node)
		{
			if (node == null)
				return null;

			JSONNode obj = node;
			if (node.AsObject == null)
			{
				string text = node.Value;
				if (string.IsNullOrEmpty(text))
					return null;
				obj = JSON.Parse(text);
				if (obj == null)
					return null;
			}

			ECategory category = ECategory.Common;
			string categoryName = obj[KEY_CATEGORY].Value;
			if (!string.IsNullOrEmpty(categoryName))
			{
				try
				{
					category = (ECategory)System.Enum.Parse(typeof(ECategory), categoryName, true);
				}
				catch (System.ArgumentException)
				{
					category = ECategory.Common;
				}
			}

			return new BundleMeta(name, category, obj[KEY_VERSION].AsInt, obj[KEY_SIZE].AsInt, obj[KEY_URL].Value);
		}

		public override string ToString()
		{
			JSONClass obj = new JSONClass();
			obj[KEY_CATEGORY] = category.ToString();
			obj[KEY_VERSION] = version.ToString();
			obj[KEY_SIZE] = size.ToString();
			obj[KEY_URL] = url ?? string.Empty;
			return obj.ToString();
		}
	}
}
