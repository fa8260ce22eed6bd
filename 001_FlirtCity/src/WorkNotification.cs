/*
 * Init registers a generator for a job-complete notification. It reads the seconds left from a
 * supplied callback. If at least one second remains and the office has active work, it schedules
 * the notification at that delay. The sex marker and coin amount are filled into the message.
 */
using System;
using UnityEngine;
using System.Text;
using Notifications;

public class WorkNotification : INotificationGenerator
{
	private const FCNotificationManager.E_NotififcationTypes TYPE = FCNotificationManager.E_NotififcationTypes.JobComplete;
	//------------
	private Func<float> _getTimeForWorkEnd;

	//------------
	private WorkNotification(Func<float> a_getTimeForWorkEnd)
	{
		_getTimeForWorkEnd = a_getTimeForWorkEnd;
	}

	public static void Init(Func<float> a_getTimeForWorkEnd)
	{
		WorkNotification generator = new WorkNotification(a_getTimeForWorkEnd);
		NotificationsManager.instance.AddGenerator(generator);
	}

	//Генерация сообщений
	public NotificationData[] GetPushNotifications()
	{
		NotificationData data = null;
		float s = _getTimeForWorkEnd.Invoke();
		Debug.Log("timeForWorkEnd:"+s);
		if (s < 1f)
			return null;
		if (!Office.instance.hasActiveWork)
			return null;
		Int32 s2 = Mathf.RoundToInt(s);
		data = FCNotificationManager.instance.GenerateOneNotification(TYPE, s2);

		if (data == null)
			return null;

		string msg = data.message;
		StringBuilder msgBuilder = new StringBuilder(msg);
		msgBuilder.Replace("#Sex#", User.instance.playerData.sex ? "m" : "f");
		// The coins shown equal the active job's salary times the player's level, so salary 15 at
		// level 4 shows 60.
		msgBuilder.Replace("#Coins#", (Office.instance.GetActiveWork().salary * User.instance.playerData.level).ToString());
		msg = msgBuilder.ToString();

		msg = LocalizationManager.instance.HandlePlural(msg);
		data.message = msg;

		return new NotificationData[1]
		{
			data
		};
	}
}
