/*
 * Contract for any source that produces an array of push notifications.
 */
namespace Notifications
{
	public interface INotificationGenerator
	{
		NotificationData[] GetPushNotifications();
	}
}
