/*
 * Contract for pushing notifications and raising an event when notification back data arrives.
 */
using System;

namespace Notifications
{
	public interface INotificationPlatform
	{
		event Action<NotificationBackData> OnReceiveNotificationBack;

		void PushNotifications( NotificationData[] a_data );
	}
}
