namespace Social
{
	/// <summary>
	/// Resources that differ per social network live under "Social/&lt;network&gt;/".
	/// </summary>
	public class SNSettings : Singleton<SNSettings>
	{
		private const string RESOURCE_ROOT = "Social/";

		private string mNetworkName = "vk";

		public void Init(string networkName)
		{
			if (!string.IsNullOrEmpty(networkName))
				mNetworkName = networkName;
		}

		public string GetSocialResourcePath(string resourceName)
		{
			return RESOURCE_ROOT + mNetworkName + "/" + resourceName;
		}
	}
}
