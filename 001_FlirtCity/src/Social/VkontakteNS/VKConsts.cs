/*
 * VKontakte application id and two group id constants for this app.
 */
namespace Social.VkontakteNS
{	
	public static class VKConsts
	{
		public const string APP_ID = "YOUR_VK_APP_ID";
		public const string GROUP_ID = "YOUR_GROUP_ID";//flirtcity
		public const string VK_GROUP_ID = "YOUR_VK_GROUP_ID";//vk group		
	}
}
