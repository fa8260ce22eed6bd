/*
 * Turns the "type" string of each quest help scenario step into a new command object. The switch
 * in create picks the command class, and each command gets that step's JSON and the finish
 * callback. The type names come from two sets of constants, the shared guide ones and the quest
 * help ones, so one switch serves both. A type that neither set matches throws.
 */
using System;
using SimpleJSON;
using guidance;

namespace QuestHelp
{
	/// <summary>
	/// Builds quest help commands from the "type" of each scenario step.
	/// </summary>
	public class QHCommandFactory : CommandFactory<QHCommand>
	{
		public QHCommandFactory(Action<bool> onFinish) : base(onFinish)
		{
		}

		/// <summary>
		/// Each call builds a fresh command, so steps of the same type share no state. onFinish is
		/// handed to the command unchanged.
		/// </summary>
		protected override QHCommand create(string type, JSONNode json, Action<bool> onFinish)
		{
			switch (type)
			{
				case GuideJSON.CT_WIDGET_TAP:					return new QHWidgetTap(json, onFinish);
				case GuideJSON.CT_SCROLL_TO_OBJECT:				return new QHScrollToCameraObject(json, onFinish);
				case GuideJSON.CT_WAIT_FOR_SCENE:				return new QHWaitForScene(json, onFinish);
				case GuideJSON.CT_WAIT_FOR_SCENE_UNLOAD:		return new QHWaitForSceneUnload(json, onFinish);
				case GuideJSON.CT_DELAY:						return new QHDelayCommand(json, onFinish);
				case QHJson.CT_SET_TARGET_PART:					return new QHSetTargetPart(json, onFinish);
				case QHJson.CT_CHOOSE_TARGET:					return new QHChooseTarget(json, onFinish);
				case QHJson.CT_CHECK_SKILL_HELP:				return new QHCheckSkillHelp(json, onFinish);
				case QHJson.CT_WAIT_FOR_FRIEND_VISITING:		return new QHWaitForFriendVisiting(json, onFinish);
				case QHJson.CT_SCROLL_TO_FRIEND_SLOT:			return new QHScrollToFriendSlot(json, onFinish);
				case QHJson.CT_SCROLL_TO_BOT_SLOT:				return new QHScrollToBotSlot(json, onFinish);
				case QHJson.CT_MACRO_COMMAND:					return new QHMacroCommand(json, onFinish);
				case QHJson.CT_SCROLL_TO_LAST_SHOP:				return new QHScrollToLastShop(json, onFinish);
				case QHJson.CT_LONG_SCENE_WAITING:				return new QHLongSceneWaiting(json, onFinish);
				case QHJson.CT_STORAGE_SCROLL_TO_TAB:			return new QHStorageScrollToTab(json, onFinish);
				case QHJson.CT_STORAGE_SCROLL_TO_BUFF:			return new QHScrollToStorageBuff(json, onFinish);
				case QHJson.CT_WAIT_FOR_SHOW_WINNING:			return new QHWaitForShowWinning(json, onFinish);
				case QHJson.CT_GO_BY_SHORTCUT:					return new QHGoByShortcut(json, onFinish);
				case QHJson.CT_CHECK_CONTROL_PANEL_OPENING:		return new QHCheckControlPanelOpening(json, onFinish);
				case QHJson.CT_CHECK_ROOM_SLOT:					return new QHCheckRoomSlot(json, onFinish);
				case QHJson.CT_CHECK_PIE_BUFF:					return new QHPieBuff(json, onFinish);
			}
			// An unknown type stops with its name in the message instead of skipping the step, so
			// adding a command type means adding a case here.
			throw new ArgumentException("[QHCommandFactory] unknown command type: " + type);
		}
	}
}
