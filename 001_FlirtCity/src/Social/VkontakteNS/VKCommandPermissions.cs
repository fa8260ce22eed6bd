/*
 * Supplies one fixed VK permission set for both initialization and login.
 */
namespace Social.VkontakteNS
{
	public class VKCommandPermissions : SNCommandPermissions
	{
		private string[] mPermissions;
		
		public VKCommandPermissions()
		{
			mPermissions = new string[] {
				"email",
				"friends",
				"wall",
				"photos",
				"groups",
			};
		}
		
		/// <summary>
		/// Both getters return the same array instance, so writing into it changes both sets.
		/// </summary>
		public override string[] GetInitPermissions()
		{
			return mPermissions;
		}

		public override string[] GetLoginPermissions()
		{
			return mPermissions;
		}
	}
}
