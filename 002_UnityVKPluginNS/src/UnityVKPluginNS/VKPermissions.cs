using System.Collections.Generic;

namespace UnityVKPluginNS
{
	/// <summary>
	/// VK permission names and the bits that stand for them in the mask that
	/// account.getAppPermissions returns.
	/// </summary>
	public static class VKPermissions
	{
		private static readonly KeyValuePair<int, string>[] BITS = new KeyValuePair<int, string>[] {
			new KeyValuePair<int, string>(1, "notify"),
			new KeyValuePair<int, string>(2, "friends"),
			new KeyValuePair<int, string>(4, "photos"),
			new KeyValuePair<int, string>(8, "audio"),
			new KeyValuePair<int, string>(16, "video"),
			new KeyValuePair<int, string>(128, "pages"),
			new KeyValuePair<int, string>(1024, "status"),
			new KeyValuePair<int, string>(2048, "notes"),
			new KeyValuePair<int, string>(4096, "messages"),
			new KeyValuePair<int, string>(8192, "wall"),
			new KeyValuePair<int, string>(32768, "ads"),
			new KeyValuePair<int, string>(65536, "offline"),
			new KeyValuePair<int, string>(131072, "docs"),
			new KeyValuePair<int, string>(262144, "groups"),
			new KeyValuePair<int, string>(524288, "notifications"),
			new KeyValuePair<int, string>(1048576, "stats"),
			new KeyValuePair<int, string>(4194304, "email"),
		};

		/// <summary>The names of the bits set in a_mask, e.g. 6 gives {"friends", "photos"}.</summary>
		public static string[] ParseVkPermissionsFromInteger(int a_mask)
		{
			List<string> names = new List<string>();
			foreach (KeyValuePair<int, string> bit in BITS)
			{
				if ((a_mask & bit.Key) != 0)
					names.Add(bit.Value);
			}
			return names.ToArray();
		}
	}
}
