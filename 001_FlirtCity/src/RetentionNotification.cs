/*
 * Builds a repeating cycle of retention reminders from the configured notifications whose type
 * starts with "Retention_". On each request it shuffles the configured list and keeps at most
 * seven. It spaces them one day apart, and each repeats once per full cycle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Notifications;

public class RetentionNotification : INotificationGenerator
{
    private const string TYPE_PREFIX = "Retention_";
    private const Int32 MAX_MESSAGE_CYCLE = 7;
    /// <summary>
    /// One day in seconds.
    /// </summary>
    private const Int32 RETENTION_FREQUENCY = 86400;
    //-------------
    private List<NotificationData> mConfigNotifs;
    //-------------
    public RetentionNotification()
    {
        mConfigNotifs = new List<NotificationData>();
        NotificationsManager.instance.AddGenerator(this);
    }

    public void Parse(SimpleJSON.JSONArray jsonArr)
    {
        mConfigNotifs.Clear();

        foreach (SimpleJSON.JSONNode push in jsonArr)
        {
            String type = push["type"].Value;
            // IndexOf(...) != 0 keeps only types that begin with the prefix.
            if (type.IndexOf(TYPE_PREFIX) != 0)
                continue;

            mConfigNotifs.Add(new NotificationData((String)push["id"], type,
                                                   (String)push["title"],
                                                   (String)push["message"]));
        }
    }

    //----------------
	NotificationData[] INotificationGenerator.GetPushNotifications()
    {
        int size = Mathf.Min(MAX_MESSAGE_CYCLE, mConfigNotifs.Count);
        if(size == 0)
            return null;
        List<NotificationData> pushes = new List<NotificationData>(mConfigNotifs);
        ArrayHelper.Shuffle(pushes);
        //удаляем лишние
        if(pushes.Count > size)
            pushes.RemoveRange(size, pushes.Count - size);
        //////////////
        Int32 period = RETENTION_FREQUENCY * size;
        // With 3 templates the period is 3 days and the delays are 1, 2 and 3 days. So one message
        // fires each day and each one recurs every 3 days.
        for(int i = 0; i < size; ++i)
        {
            NotificationData push = pushes[i].Clone();
            push.periodInSec = period;
            push.SetCategory(push.type);
            push.delayInSec = (i + 1) * RETENTION_FREQUENCY;
            pushes[i] = push;
        }

 		return pushes.ToArray();
    }
}
