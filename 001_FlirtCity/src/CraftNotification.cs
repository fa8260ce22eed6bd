/*
 * The static Init registers a generator that makes one craft-complete notification for each
 * crafting object returned by GetCraftForNotif(10). Each is delayed by that craft's remaining
 * time, rounded up. The craft name is put into the message and plurals are resolved by the
 * localization manager.
 */
using UnityEngine;
using System.Collections.Generic;
using Notifications;

public class CraftNotification : INotificationGenerator
{
	private const FCNotificationManager.E_NotififcationTypes TYPE = FCNotificationManager.E_NotififcationTypes.CraftComplete;
	//-------------
	private CraftNotification()
	{}
	
	public static void Init()
	{
		CraftNotification generator = new CraftNotification();
		NotificationsManager.instance.AddGenerator(generator);
	}
	
	public NotificationData[] GetPushNotifications()
	{
		NotificationData[] result = null;
		List<CraftingObject> crafts = User.instance.craft.GetCraftForNotif(10);
		result = new NotificationData[crafts.Count];
		for (int i = 0; i < crafts.Count; ++ i)
		{
			// CeilToInt keeps a fractional remainder from firing early: 12.2 s becomes 13 s.
			result[i] = FCNotificationManager.instance.GenerateOneNotification(TYPE, Mathf.CeilToInt(crafts[i].timeLeft));
			result[i].message = ComposeNotificationMessage(result[i], crafts[i]);
		}
	
		if(result.Length > 0)
			Debug.Log("CreateCraftNotification: " + result.Length + " 0: " + result[0].delayInSec);
		else
			Debug.Log("CreateCraftNotification: " + result.Length);
		
		return result;
	}
	
	private string ComposeNotificationMessage(NotificationData result, CraftingObject craft)
	{
		string msg = result.message.Replace("%dish%", craft.name);
		msg = LocalizationManager.instance.HandlePlural(msg);
		return msg;
	}
}
