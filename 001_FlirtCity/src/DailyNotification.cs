/*
 * Schedules a daily-bonus reminder for when the current bonus window ends. SetEndInTime turns a
 * server-sent number of seconds remaining into an end time on the realtime clock.
 * GetPushNotifications picks the message type from the bonus day count. It then fills in the
 * player's sex marker and the active reward's tickets and gold. Constructing the instance
 * registers it with the notifications manager.
 */
using UnityEngine;
using System.Text;
using System;
using Notifications;

public class DailyNotification : Singleton<DailyNotification>, INotificationGenerator
{
    /// <summary>
    /// End moment in Time.realtimeSinceStartup seconds. It stays 0 until SetEndInTime runs, so
    /// GetPushNotifications returns null before then.
    /// </summary>
    private float _realEndTime;
    //---
    public DailyNotification()
    {
        NotificationsManager.instance.AddGenerator(this);
    }

    public void SetEndInTime(Int32 a_endInServerValue)
    {
        _realEndTime = Time.realtimeSinceStartup + a_endInServerValue;
    }

    public NotificationData[] GetPushNotifications()
    {
        NotificationData data = null;
        if (_realEndTime <= Time.realtimeSinceStartup)
            return null;

        FCNotificationManager.E_NotififcationTypes type;
        // Fewer than 4 days gives the tickets message, exactly 4 the before-gold message, and more
        // than 4 the gold message. For example, 2 days gives DailyBonusTickets and 6 days gives
        // DailyBonusGold.
        if (DailyBonus.instance.days < 4)
        {
            type = FCNotificationManager.E_NotififcationTypes.DailyBonusTickets;
        }
        else if (DailyBonus.instance.days == 4)
        {
            type = FCNotificationManager.E_NotififcationTypes.DailyBonusBeforeGold;
        }
        else
            type = FCNotificationManager.E_NotififcationTypes.DailyBonusGold;

        data = GetPushNotificationBuyType(type);
        if (data == null)
            return null;
        return new NotificationData[1]
                    {
                        data
                    };
    }

    private NotificationData GetPushNotificationBuyType(FCNotificationManager.E_NotififcationTypes type)
    {
        // A negative day count yields no notification, even though a type was already chosen.
        if(DailyBonus.instance.days < 0)
            return null;

        NotificationData notifDailyData = null;

        Int32 delay = Mathf.RoundToInt(_realEndTime - Time.realtimeSinceStartup);
        notifDailyData = FCNotificationManager.instance.GenerateOneNotification(type, delay);

        if (notifDailyData != null)
        {
            string msg = notifDailyData.message;
            StringBuilder msgBuilder = new StringBuilder(msg);
            msgBuilder.Replace("#Sex#", User.instance.playerData.sex ? "m" : "f");

            DailyBonus.DayReward_t reward = DailyBonus.instance.GetActiveDayReward();

            msgBuilder.Replace("#DailyTickets#", reward.tickets.ToString());
            msgBuilder.Replace("#DailyGold#", reward.gold.ToString());
            msg = msgBuilder.ToString();

            msg = LocalizationManager.instance.HandlePlural(msg);
            notifDailyData.message = msg;
        }

        return notifDailyData;
    }
}
