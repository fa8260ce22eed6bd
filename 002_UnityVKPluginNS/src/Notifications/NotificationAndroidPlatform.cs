/*
 * Bridges local notifications between Unity and an Android Java plugin. NotificationAndroid
 * serialises NotificationData items into one JSON array and hands it to a static Java scheduling
 * method. init gives the object a fixed name. OnGetNotification parses a JSON string with
 * "received" and "viewed" entries into a NotificationBackData and raises it through
 * OnReceiveNotificationBack. NotificationData converts itself to and from the same JSON keys in
 * both directions, and the factory returns the Android singleton as the platform.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Notifications
{
	public class NotificationAndroid : SingletonBehaviour<NotificationAndroid>, INotificationPlatform
	{
		public event Action<NotificationBackData> OnReceiveNotificationBack;

		private const string GAME_OBJECT_NAME = "NotificationsManager";

		private const string KEY_RECEIVED_NOTIF = "received";
		private const string KEY_VIEWED_NOTIF = "viewed";

		public void PushNotifications (NotificationData[] a_data)
		{
			// The whole batch goes out as a single JSON array string in one Java call.
			var arr = new SimpleJSON.JSONArray();
			foreach(var data in a_data) {
				arr.Add(data.ToJson());
			}

			var pluginClass = new AndroidJavaClass("com.ixvevik.notifications.NotificationsManager");
			pluginClass.CallStatic("ScheduleLocalNotifications", arr.ToString());
			// AndroidJavaClass holds a native reference, released right after the single call.
			pluginClass.Dispose ();
		}

		protected override void init ()
		{
			gameObject.name = GAME_OBJECT_NAME;
		}

		private void OnGetNotification (string a_jsonStr)
		{
			var json = SimpleJSON.JSON.Parse(a_jsonStr);

			var backData = new NotificationBackData();

			// Either key may be absent; a missing one leaves its field null, which HasData and
			// ToString treat as no data.
			if(JsonUtils.HasKey(json, KEY_RECEIVED_NOTIF)) {
				backData.receivedNotification = new NotificationData(json[KEY_RECEIVED_NOTIF].AsObject);
			}

			if(JsonUtils.HasKey(json, KEY_VIEWED_NOTIF)) {
				var arr = json[KEY_VIEWED_NOTIF].AsArray;
				backData.viewedNotifications = new NotificationData[arr.Count];
				for(int i = 0; i<arr.Count; i++) {
					backData.viewedNotifications[i] = new NotificationData(arr[i].AsObject);
				}
			}

			OnReceiveNotificationBack (backData);
		}
	}
		
	public struct NotificationBackData 
	{
		public NotificationData receivedNotification;
		public NotificationData[] viewedNotifications;

		/// <summary>
		/// The first item becomes the received notification and the rest the viewed ones. It
		/// removes that first item from the caller's list, needs at least one item, and a one-item
		/// list leaves viewed null.
		/// </summary>
		public NotificationBackData(List<NotificationData> a_data) {
			receivedNotification = a_data[0];
			if(a_data.Count > 1) {
				a_data.RemoveAt(0);
				viewedNotifications = a_data.ToArray();
			} else {
				viewedNotifications = null;
			}
		}

	    public bool HasData() {
	        // && binds tighter than ||, so this is true when a received item exists, or when the
	        // viewed array is non-null and non-empty.
	        return receivedNotification != null || viewedNotifications != null && viewedNotifications.Length > 0;
	    }

		public override string ToString () {
			var str = new System.Text.StringBuilder ();
			str.Append ("[NotificationBackData] received: ");
			str.AppendLine (receivedNotification != null ? receivedNotification.ToString() : "null");
			str.Append ("viewed count: ");
			var viewedCount = viewedNotifications != null ? viewedNotifications.Length : 0;
			str.Append (viewedCount);
			str.Append ('\n');
			for (int i = 0; i < viewedCount; ++i) {
				str.AppendLine (viewedNotifications[i].ToString());
			}
			return str.ToString ();			
		}
	}

	public class NotificationData
	{
		private const string KEY_MESSAGE = "message";
		private const string KEY_TITLE = "title";
		private const string KEY_DELAY = "delay";
		private const string KEY_TYPE = "type";
		private const string KEY_ID = "id";
		private const string KEY_PERIOD = "period";
		private const string KEY_CATEGORY = "category";
		private const string KEY_IS_NIGHT = "isNight";

		public string message;

        private string _id;
		private string _title;
		private string _type;
		private int _delayInSec;
		private int mPeriodInSec;
        private string mCategory;

		public NotificationData (string a_id, string a_type, string a_title, string a_msg, int period = 0, string category = null)
		{
			_id = a_id;
			_type = a_type;
			_title = a_title;
			message = a_msg;
			mPeriodInSec = period;
            mCategory = category;
		}

		public NotificationData (SimpleJSON.JSONClass a_json) {
			Parse(a_json);
		}

		/// <summary>
		/// Uses the local hour at which the notification would fire, now plus the delay; hours 0-8
		/// and 22-23 count as night. E.g. 21:30 with a delay of 3600 gives 22:30, hour 22, so
		/// night.
		/// </summary>
		public bool isNight {
			get {
				var currentDate = System.DateTime.Now;
				currentDate = currentDate.AddSeconds(_delayInSec);
				return !(currentDate.Hour > 8 && currentDate.Hour < 22);
			}
		}

		public int delayInSec {
			get { return _delayInSec; }
			set { _delayInSec = value; }
		}
		
		public string id {
			get { return _id; }
		}

		public string type {
			get { return _type; }
		}

		public string title {
			get { return _title; }
		}

		public int periodInSec {
			get { return mPeriodInSec; }
			set { mPeriodInSec = value; }
		}

		public void SetCategory(string value) {
			mCategory = value;
		}
		
		public SimpleJSON.JSONClass ToJson() {
			var json = new SimpleJSON.JSONClass();
			json[KEY_MESSAGE] = message;
			json[KEY_TITLE] = _title;
			// Numbers and booleans are stored as strings; Parse reads delay and period back with
			// AsInt.
			json[KEY_DELAY] = _delayInSec.ToString();
			json[KEY_TYPE] = _type;
			json[KEY_ID] = _id;
			// Evaluated against the clock at the moment ToJson runs, not when the data was
			// created.
			json[KEY_IS_NIGHT] = isNight.ToString();
			
			// Period and category are written only when set; Parse checks the category with
			// HasKey, so a missing one comes back as null.
			if (mPeriodInSec > 0) {
				json[KEY_PERIOD] = mPeriodInSec.ToString();
			}

			if (mCategory != null) {
				json[KEY_CATEGORY] = mCategory;
			}

			return json;
		}

		public override string ToString () {
			return ToJson().ToString();
		}

        private void Parse(SimpleJSON.JSONClass a_json) {
            _id = a_json[KEY_ID];
            _title = a_json[KEY_TITLE];
            message = a_json[KEY_MESSAGE];
            _delayInSec = a_json[KEY_DELAY].AsInt;
            _type = a_json[KEY_TYPE];
            mPeriodInSec = a_json[KEY_PERIOD].AsInt;
            if (JsonUtils.HasKey(a_json, KEY_CATEGORY)) {
                mCategory = a_json[KEY_CATEGORY].Value;
            } else {
                mCategory = null;
            }
        }

		/// <summary>
		/// The copy does not carry delayInSec, so it starts at 0.
		/// </summary>
		public NotificationData Clone() {
			return new NotificationData(_id, _type, _title, message, mPeriodInSec, mCategory);
		}
	}

	public static class NotificationPlatformFactory
	{
		public static INotificationPlatform createPlatform() {
			return NotificationAndroid.instance;
		}
	}
	
}
