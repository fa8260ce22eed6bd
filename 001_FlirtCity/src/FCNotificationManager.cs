/*
 * Holds the server-configured notification templates keyed by type. It hands out copies with a
 * delay set, which the other generators then fill in. ParseParams feeds the same JSON array to the
 * retention generator and to the template table. The class also reports clicked and viewed
 * notifications back to the server, but only once the game is loaded and the player is above level
 * 1. Until then, each scene load retries the check, and that handler unsubscribes after the first
 * check that passes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Notifications;
using SimpleJSON;

public class FCNotificationManager : Singleton<FCNotificationManager>, IDataContainer
{
	public enum E_NotififcationTypes
	{
		BuffRunningUp,
		DailyBonus,
		DailyBonusBeforeGold,
		DailyBonusGold,
		DailyBonusTickets,
		EnergyUp,
		FriendReminder,
		JobComplete,
		CraftComplete,
	}
	//-----------
	private Dictionary<E_NotififcationTypes, NotificationData> _pushes;
	//--retention
	private RetentionNotification mRetentionNotifs;
	//-----------
	public FCNotificationManager()
	{
		mRetentionNotifs = new RetentionNotification();
		_pushes = new Dictionary<E_NotififcationTypes, NotificationData>();
		NotificationsManager.instance.OnNewDataReceive += CheckReceiveInfo;
		SceneTeleporter.instance.OnSceneLoaded += OnSceneLoaded;
	}
	//IDataContainer func Impl

	public void Reset()
	{
		_pushes.Clear();
	}

	public void ParseParams(JSONNode a_json)
	{
		JSONArray notifs = a_json.AsArray;
		mRetentionNotifs.Parse(notifs);
		///////////
		foreach (JSONNode push in notifs)
		{
			E_NotififcationTypes type;
			if (StringUtils.TryParseEnum((String)push["type"], out type))
			{
				// Entries whose type string matches no enum name are skipped. A repeated type
				// overwrites the earlier template, so the last one wins.
				_pushes[type] = new NotificationData((String)push["id"], (String)push["type"], (String)push["title"], (String)push["message"]);
			}
		}
	}

	//---
	public NotificationData GenerateOneNotification(E_NotififcationTypes a_type, Int32 a_delay)
	{
		NotificationData pattern = GetPushData(a_type);
		if(pattern == null)
			return null;
		NotificationData result = pattern.Clone();
		if(result == null)
			return null;

		result.delayInSec = a_delay;
		return result;
	}

	private NotificationData GetPushData(E_NotififcationTypes a_type)
	{
		NotificationData result;
		if(_pushes.TryGetValue(a_type, out result))
			return result;

		Debug.LogException(new Exception("[FCNotificationManager] no notification data for type: " + a_type));
		return null;
	}

	private void OnSceneLoaded()
	{
		if (canTrackNotifications)
		{
			CheckReceiveInfo();
			SceneTeleporter.instance.OnSceneLoaded -= OnSceneLoaded;
		}
	}

	private void CheckReceiveInfo()
	{
		NotificationsManager nm = NotificationsManager.instance;
		if (!nm.hasReceivedData || !canTrackNotifications)
			return;
		//////////
		List<string> notificationsIDs = new List<string>();
		List<RequestFormat> requests = new List<RequestFormat>();
		foreach (NotificationBackData data in nm.AllReceivedData())
		{
			notificationsIDs.Clear();
			// Each received record becomes one trackNotifications request. "clicked" holds the
			// opened notification's id, if there is one. "ids" joins the clicked and viewed ids
			// with commas, so clicked a and viewed b and c give "a,b,c".
			JSONClass ids = new JSONClass();
			if (data.receivedNotification != null)
			{
				ids["clicked"] = data.receivedNotification.id;
				notificationsIDs.Add(data.receivedNotification.id);
			}

			if (data.viewedNotifications != null)
			{
				for (int i = 0; i < data.viewedNotifications.Length; ++i)
				{
					notificationsIDs.Add(data.viewedNotifications[i].id);
				}
			}

			ids["ids"] = String.Join(",", notificationsIDs.ToArray());

			RequestFormat request = new RequestFormat(RequestBehaviour.Requests.trackNotifications, ids.ToString());
			requests.Add(request);
		}
		// All requests go out in one SendSeveral call. The received data is then cleared so it is
		// not reported again.
		RequestBehaviour.instance.SendSeveral(null, requests.ToArray());
		///////////
		nm.ClearReceivedData();
	}

	private bool canTrackNotifications
	{
		get
		{
			return GameModel.gameLoaded && User.instance.playerData.level > 1;
		}
	}
}
