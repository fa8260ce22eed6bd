/*
 * String constants for JSON data, grouped into shared keys, command type names, custom widget
 * names and difficulty targets. Each value is the exact text matched in the data, so changing a
 * value breaks existing data, while renaming a constant only affects code. SimpleJSON is imported,
 * but the class holds only constants.
 */
using SimpleJSON;


public static class QHJson
{
	//
	// Общие ключи
	//
	public const string KEY_CUSTOM_WIDGET = "custom_widget";
	public const string KEY_CUSTOM_DATA = "custom_data";
	public const string KEY_TARGET_PART = "target_part";
	public const string KEY_IS_DRAGABLE = "is_dragable";
	public const string KEY_TARGET = "target";
	public const string KEY_MAX_TIME = "max_time";
	public const string KEY_CUSTOM_CAMERA = "custom_camera";
	public const string KEY_SKILL = "skill";
	public const string KEY_ARGUMENTS = "arguments";
	public const string KEY_CASES = "cases";
	
	
	//
	// Команды
	//
	public const string CT_SET_TARGET_PART = "set_target_part";
	public const string CT_CHOOSE_TARGET = "choose_target";
	public const string CT_CHECK_SKILL_HELP = "check_skill_help";
	public const string CT_WAIT_FOR_FRIEND_VISITING = "wait_for_friend_visiting";
	public const string CT_SCROLL_TO_FRIEND_SLOT = "scroll_to_friend_slot";
	public const string CT_SCROLL_TO_BOT_SLOT = "scroll_to_bot_slot";
	/// <summary>
	/// The macro command has a one-word value, unlike the descriptive snake_case values of the
	/// other command names.
	/// </summary>
	public const string CT_MACRO_COMMAND = "macro";
	public const string CT_SCROLL_TO_LAST_SHOP = "scroll_to_last_shop";
	public const string CT_LONG_SCENE_WAITING = "long_scene_waiting";
	public const string CT_STORAGE_SCROLL_TO_TAB = "storage_scroll_to_tab";
	/// <summary>
	/// The value reads scroll_to_buff_from_storage, with a different word order from
	/// storage_scroll_to_tab above it.
	/// </summary>
	public const string CT_STORAGE_SCROLL_TO_BUFF = "scroll_to_buff_from_storage";
	public const string CT_WAIT_FOR_SHOW_WINNING = "wait_for_show_winning";
	public const string CT_GO_BY_SHORTCUT = "go_by_shortcut";
	public const string CT_CHECK_CONTROL_PANEL_OPENING = "check_control_panel_opening";
	public const string CT_CHECK_ROOM_SLOT = "check_room_slot";
	public const string CT_CHECK_TEA_BUFF = "check_tea_buff";
	public const string CT_CHECK_PIE_BUFF = "check_pie_buff";
	/// <summary>
	/// This value covers tea and smoothie together and is separate from the tea-only and pie-only
	/// checks above.
	/// </summary>
	public const string CT_CHECK_TEA_AND_SMOOTHIE = "check_tea_and_smoothie_buff";
	
	
	//
	// Виджеты
	//
	public const string CW_BOT_SLOT = "bot_slot";
	public const string CW_WARDROBE = "wardrobe";
	public const string CW_FIRST_WORK = "first_work";
	public const string CW_READY_WORK = "ready_work";
	public const string CW_EVENT_WORK = "event_work";
	public const string CW_SKILL_IMPROVE = "skill_improve";
	public const string CW_FRIEND_FOR_HELP = "friend_for_help";
	public const string CW_LAST_SHOP = "last_shop";
	public const string CW_FREE_BANK_SLOT = "free_bank_slot";
	public const string CW_SHOW_DOOR = "show_door";
	public const string CW_KITCHEN_PREVIEW = "kitchen_preview";
	public const string CW_HALL_PREVIEW = "hall_preview";
	public const string CW_HALL_FLOOR = "hall_floor";
	public const string CW_HALL_WINDOW = "hall_window";
	public const string CW_HALL_WALLPAPERS = "hall_wallpapers";
	public const string CW_ROOM_SLOT = "room_slot";
	/// <summary>
	/// The value go_to_social_group does not follow the constant's name, so search the data by
	/// value, not by name.
	/// </summary>
	public const string CW_SOCIAL_GROUP_BUTTON = "go_to_social_group";
	public const string CW_STORAGE_BUFF = "storage_buff";
	public const string CW_SHOP_DOOR = "shop_door";
    public const string CW_HOUSE_EDIT_BUTTON = "house_edit_button";
    public const string CW_HOUSE_FRIEND_BUTTON = "house_friend_button";
	
	//
	// Таргеты
	//
	/// <summary>
	/// Таргет на простую игру
	/// </summary>
	public const string TARGET_EASY = "easy";
	
	/// <summary>
	/// Таргет на сложную игру
	/// </summary>
	public const string TARGET_HARD = "hard";
	
	/// <summary>
	/// Таргет на специальную игру
	/// </summary>
	public const string TARGET_SPECIAL = "special";
}
