/*
 * JSON key names for drop records (drop, item and player system ids) plus two category values.
 */
namespace DropItems
{
	public static class DIJsonKeys
	{
		public const string KEY_DROP_ID = "dropID";
		public const string KEY_ITEM_ID = "itemID";
		public const string KEY_PLAYER_SYSTEM_ID = "playerSysID";
		
		public const string CATEGORY_SHOW = "show";
		public const string CATEGORY_HOUSE = "house";
	}
}
