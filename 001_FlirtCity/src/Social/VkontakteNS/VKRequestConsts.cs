/*
 * VKontakte API method names, request parameter keys, user field names, sex codes and
 * apps.sendRequest type values. They are kept as constants so request builders and response
 * parsers share the exact strings.
 */
namespace Social.VkontakteNS
{
	public static class VKRequestConsts
	{
		public const string REQ_APPS_GET_FRIENDS_LIST = "apps.getFriendsList";
		public const string REQ_ACCOUNT_GET_APP_PERMISSIONS = "account.getAppPermissions";
		public const string REQ_USERS_GET = "users.get";
		public const string REQ_APPS_SEND_REQUEST = "apps.sendRequest";
		public const string REQ_APPS_DELETE_APP_REQUESTS = "apps.deleteAppRequests";

		public const string REQ_GROUPS_IS_MEMBER	= "groups.isMember";
		public const string REQ_GROUPS_JOIN			= "groups.join";

		/// <summary>
		/// In the VK API, the fields parameter takes a comma-separated list of profile field names
		/// such as the FIELD_ values below.
		/// </summary>
		public const string PARAMS_KEY_FIELDS	= "fields";
		public const string PARAMS_KEY_USER_ID	= "user_id";
		public const string PARAMS_KEY_TEXT	= "text";
		public const string PARAMS_KEY_TYPE	= "type";
		public const string PARAMS_KEY_NAME	= "name";
		public const string PARAMS_KEY_KEY		= "key";
		public const string PARAMS_KEY_GROUP_ID	= "group_id";
		public const string PARAMS_KEY_COUNT 	= "count";
		public const string PARAMS_KEY_EXTENDED 	= "extended";
		
		public const string FIELD_SEX = "sex";
		public const string FIELD_BIRTHDATE = "bdate";
		public const string FIELD_PHOTO = "photo_50";
		public const string FIELD_HAS_MOBILE = "has_mobile";
		public const string FIELD_FIRST_NAME = "first_name";
		public const string FIELD_LAST_NAME = "last_name";
		public const string FIELD_ID = "id";
		public const string FIELD_ITEMS = "items";
		
		/// <summary>
		/// Codes returned in the sex field of users.get responses, compared against these
		/// constants.
		/// </summary>
		public const int SEX_FEMALE = 1;
		public const int SEX_MALE = 2;
		public const int SEX_UNKNOWN = 0;
		
		/// <summary>
		/// Type values for apps.sendRequest: request sends a plain app request, invite sends an
		/// invitation.
		/// </summary>
		public const string SEND_REQUEST_TYPE_REQUEST = "request";
		public const string SEND_REQUEST_TYPE_INVITE = "invite";
	}
}
