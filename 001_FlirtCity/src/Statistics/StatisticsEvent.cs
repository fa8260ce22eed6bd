using SimpleJSON;

namespace Statistics
{
	/// <summary>
	/// Sends named tutorial, login, social and low-memory statistics to the game server.
	/// </summary>
	public static class StatisticsEvent
	{
		/** First Session events. ##############################################
		 * Events are grouped together and modified by @"Block <block name>" tags.
		 * There is no actual block selection in code so the tags are only hints */

		// Block "First window"
		private const string FS_FIRST_WINDOW = "fs_first_window";
		
		// Block "Choosing sex"
		private const string FS_CHOOSING_SEX_WINDOW = "fs_choosing_sex_window";
		/// <summary>
		/// The male and female choices are separate events, not one event with a value.
		/// </summary>
		private const string FS_CHOOSE_MALE = "fs_choose_male";
		private const string FS_CHOOSE_FEMALE = "fs_choose_female";
		
		// Block "Choosing look"
		private const string FS_RANDOM_VIEW_CLICK = "fs_random_view_click";
		private const string FS_CUSTOM_VIEW_CLICK = "fs_custom_view_click";

		// Block "Game interface"
		private const string FS_SALON = "fs_salon";
		private const string FS_SHOP = "fs_shop";
		
		// Block "Ask connection"
		private const string FS_ASK_LAST_TIME = "fs_ask_last_time";
		private const string FS_REFUSED_TO_LOGIN = "fs_refused_to_login";
		
		// Block "Login Tutorial"
		private const string FS_LOGGED_AFTER_TUTORIAL = "fs_logged_after_tutorial";
		
		// Block "Bundles loading"
		private const string FS_START_LOAD_BUNDLES = "fs_start_load_bundles";
		private const string FS_FINISH_LOAD_BUNDLES = "fs_finish_load_bundles";
		private const string FS_START_LOAD_TUTOR_BUNDLES = "fs_start_load_tutor_bundles";
		private const string FS_FINISH_LOAD_TUTOR_BUNDLES = "fs_finish_load_tutor_bundles";
		
		/** End First Session events ########################################## */
		
		/** Hermit events. #####################################################
		/* Events for detecting hermits players */
		private const string HERMIT_SHOW_SOC_PROGRESS_WND = "show_choose_soc_progress_wnd";
		/// <summary>
		/// Cancelling a social account join is tracked apart from showing the window.
		/// </summary>
		private const string HERMIT_CANCEL_JOIN_SOC_ACC = "cancel_join_soc_acc";

		/** End Hermit events ################################################## */


        /** Old devices crash detection events.
        /* Events for detecting crashes on devices with low performance ######*/
        private const string OLD_DEVICE__CRASH_OUT_OF_MEMORY = "old_device_out_of_memory";
        /** End Old devices crash detection events ############################# */
		
		public static void OnFirstSessionFirstWindowShowed()
		{
			SendEvent(FS_FIRST_WINDOW);
		}
		
		public static void OnFirstSessionChoosingSexWindowShowed()
		{
			SendEvent(FS_CHOOSING_SEX_WINDOW);
		}
		
		public static void OnFirstSessionChooseSex(bool isMale)
		{
			SendEvent(isMale? FS_CHOOSE_MALE : FS_CHOOSE_FEMALE);
		}
		
		public static void OnFirstSessionRandomViewClick()
		{
			SendEvent(FS_RANDOM_VIEW_CLICK);
		}
		
		public static void OnFirstSessionCustomViewClick()
		{
			SendEvent(FS_CUSTOM_VIEW_CLICK);
		}
		
		public static void OnFirstSessionSalonShowed()
		{
			SendEvent(FS_SALON);
		}
		
		public static void OnFirstSessionShopShowed()
		{
			SendEvent(FS_SHOP);
		}
		
		public static void OnFirstSessionAskToLoginLastTime()
		{
			SendEvent(FS_ASK_LAST_TIME);
		}
		
		public static void OnFirstSessionRefusedToLogin()
		{
			SendEvent(FS_REFUSED_TO_LOGIN);
		}
		
		public static void OnFirstSessionLoggedAfterTutorial()
		{
			SendEvent(FS_LOGGED_AFTER_TUTORIAL);
		}
		
		public static void OnFirstSessionStartLoadBundles()
		{
			SendEvent(FS_START_LOAD_BUNDLES);
		}
		
		public static void OnFirstSessionFinishLoadBundles()
		{
			SendEvent(FS_FINISH_LOAD_BUNDLES);
		}
		
		public static void OnFirstSessionStartLoadTutorBundles()
		{
			SendEvent(FS_START_LOAD_TUTOR_BUNDLES);
		}
		
		public static void OnFirstSessionFinishLoadTutorBundles()
		{
			SendEvent(FS_FINISH_LOAD_TUTOR_BUNDLES);
		}

		public static void OnHermitCancelJoinSocAcc()
		{
			SendEvent(HERMIT_CANCEL_JOIN_SOC_ACC);
		}

		public static void OnHermitShowSocProgressWnd()
		{
			SendEvent(HERMIT_SHOW_SOC_PROGRESS_WND);
		}

        public static void OnOutOfMemoryAlertShown()
        {
            SendEvent(OLD_DEVICE__CRASH_OUT_OF_MEMORY);
        }

		/// <summary>
		/// Sends a custom event as a {"name","data"} object via the trackEvent request.
		/// </summary>
		public static void TrackEvent(string name, JSONNode data)
		{
			var json = new JSONClass();
			json["name"] = name;
			json["data"] = data;
			SingletonBehaviour<RequestBehaviour>.instance.SendMinorReadyRequest(RequestBehaviour.Requests.trackEvent, json.ToString());
		}
		
		/// <summary>
		/// The value is sent as a quoted JSON string; names here have no quotes or backslashes, so
		/// no escaping is done.
		/// </summary>
		private static void SendEvent(string value)
		{
			// Uses a minor request, so these events wait for the request queue to be ready instead
			// of going out at once.
			SingletonBehaviour<RequestBehaviour>.instance.SendMinorReadyRequest(RequestBehaviour.Requests.statisticEvent, string.Format("\"{0}\"", value));		
		}
	}
}
