/*
 * Maps the "custom_widget" name of a quest help step to a new tap target object by comparing the
 * node's string value with the widget name constants. Only four targets receive the step's custom
 * data: show door, room slot, storage buff and shop door. The rest are built without it, so custom
 * data given for them is ignored.
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	/// <summary>
	/// Builds the run-time tap target named by a step's "custom_widget", with its "custom_data".
	/// </summary>
	public static class QHCustomWidgetFactory
	{
		public static QHCustomWidgetTap Create(JSONNode widget, JSONNode customData)
		{
			// A name that no case matches reaches the throw below, with the name in the message.
			string name = widget.Value;
			switch (name)
			{
				case QHJson.CW_BOT_SLOT:				return new QHBotSlot();
				case QHJson.CW_FIRST_WORK:				return new QHFirstWork();
				case QHJson.CW_READY_WORK:				return new QHReadyWork();
				case QHJson.CW_EVENT_WORK:				return new QHEventWork();
				case QHJson.CW_SKILL_IMPROVE:			return new QHSkillImprove();
				case QHJson.CW_FRIEND_FOR_HELP:			return new QHFriendForHelp();
				case QHJson.CW_LAST_SHOP:				return new QHLastShop();
				case QHJson.CW_FREE_BANK_SLOT:			return new QHFreeBankSlot();
				case QHJson.CW_SHOW_DOOR:				return new QHShowDoor(customData);
				case QHJson.CW_KITCHEN_PREVIEW:			return new QHKitchenPreview();
				case QHJson.CW_HALL_PREVIEW:			return new QHHallPreview();
				case QHJson.CW_HALL_FLOOR:				return new QHHallFloor();
				case QHJson.CW_HALL_WINDOW:				return new QHHallWindow();
				case QHJson.CW_HALL_WALLPAPERS:			return new QHHallWallpapers();
				case QHJson.CW_ROOM_SLOT:				return new QHRoomSlot(customData);
				case QHJson.CW_SOCIAL_GROUP_BUTTON:		return new QHSocialButton();
				case QHJson.CW_STORAGE_BUFF:			return new QHStorageBuff(customData);
				case QHJson.CW_SHOP_DOOR:				return new QHShopDoor(customData);
				case QHJson.CW_HOUSE_EDIT_BUTTON:		return new QHHouseEditButton();
				case QHJson.CW_HOUSE_FRIEND_BUTTON:		return new QHHouseFriendButton();
			}
			throw new ArgumentException("[QHCustomWidgetFactory] unknown custom widget: " + name);
		}
	}
}
