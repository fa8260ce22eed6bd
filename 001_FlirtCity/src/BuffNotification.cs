/*
 * Schedules a push warning before each active buff runs out. For a buff, it parses the buff id as
 * an integer and looks up the consumable with that id. It fires the warning ahead of the end by
 * the larger of a tenth of the consumable's duration or 60 seconds. The consumable label replaces
 * #Buff# in the message. Init must be called to register an instance with the notifications
 * manager.
 */
using Notifications;
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuffNotification : INotificationGenerator
{
    private const FCNotificationManager.E_NotififcationTypes TYPE = FCNotificationManager.E_NotififcationTypes.BuffRunningUp;
    private const Int32 MIN_TIME = 60;//s
    private const float INFORM_PERCENTAGE = 0.1f;
    //--------------
    public void Init()
    {
        NotificationsManager.instance.AddGenerator(this);
    }

    public NotificationData[] GetPushNotifications()
    {
        List<NotificationData> result = new List<NotificationData>();
        String lastBuffID = String.Empty;
        foreach (User.Buff buff in User.instance.buffManager.GetActiveBuffs())
        {
            //if one buff is more than 1, and other is 0, in result are both of them.
            //its caused by returning lastly switched on buff.
            if (lastBuffID != buff.id)
            {
                Consumable consumable = Shop.Instance.GetConsumableById(Int32.Parse(buff.id));
                // Duration is in hours, so multiplying by 3600 gives seconds. A 2 h consumable
                // gives a 720 s lead, and a 0.1 h one gives 360 s. A 0.01 h one gives 36 s, which
                // is raised to 60. A buff with length 500 and a 60 s lead gets a delay of 440.
                Int32 delay = Mathf.RoundToInt(buff.length - Mathf.Max(consumable.duration * 3600 * INFORM_PERCENTAGE, MIN_TIME));
                // A buff that ends within its lead time gets no notification and does not update
                // lastBuffID.
                if (delay > 0)
                {
                    lastBuffID = buff.id;
                    NotificationData notifData = FCNotificationManager.instance.GenerateOneNotification(TYPE, delay);
                    if (notifData != null)
                    {
                        System.Text.StringBuilder msg = new System.Text.StringBuilder(notifData.message);
                        msg.Replace("#Buff#", consumable.label);
                        notifData.message = msg.ToString();
                        result.Add(notifData);
                    }
                }
            }
        }

        return result.ToArray();
    }
}
