/*
 * Init registers a generator that asks a supplied callback for the seconds until energy is full.
 * It schedules one energy-up notification at that delay, rounded to whole seconds.
 */
using System;
using UnityEngine;
using Notifications;

public class EnergyNotification : INotificationGenerator
{
	private const FCNotificationManager.E_NotififcationTypes TYPE = FCNotificationManager.E_NotififcationTypes.EnergyUp;
	//------------
	private Func<float> _getTimeForFullEnergy;

	//------------
	private EnergyNotification(Func<float> a_getTimeForFullEnergy)
	{
		_getTimeForFullEnergy = a_getTimeForFullEnergy;
	}

	public static void Init(Func<float> a_getTimeForFullEnergy)
	{
		EnergyNotification generator = new EnergyNotification(a_getTimeForFullEnergy);
		NotificationsManager.instance.AddGenerator(generator);
	}

	//Генерация сообщений
	public NotificationData[] GetPushNotifications()
    {
		float s = _getTimeForFullEnergy.Invoke();
		// With less than one second remaining, energy counts as full and nothing is scheduled.
		if (s < 1f)
			return null;
		Int32 s2 = Mathf.RoundToInt(s);
		return new NotificationData[1]
			{
				FCNotificationManager.instance.GenerateOneNotification(TYPE, s2)
			};
    }
}
