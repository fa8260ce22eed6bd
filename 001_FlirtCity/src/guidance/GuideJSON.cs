/*
 * Names the JSON keys, command type strings and position strings shared by the guide scenario
 * data, and turns a position string into an enum value.
 */
namespace guidance
{
	public class GuideJSON
	{
		/// <summary>
		/// Keys read from each command object; "type" selects which command the factory builds.
		/// </summary>
		public const string KEY_TYPE			= "type";
		public const string KEY_POSITION		= "pos";
		public const string KEY_SHIFT 			= "shift";
		public const string KEY_NAME			= "name";
		public const string KEY_DELAY			= "delay";
		public const string KEY_WIDGET			= "widget";
		public const string KEY_WIDGET_M		= "widget_m";
		public const string KEY_WIDGET_F		= "widget_f";
		public const string KEY_WIDGET_SD		= "widget_sd";
		public const string KEY_WIDGET_HD		= "widget_hd";
		public const string KEY_ARROW			= "arrow";
		public const string KEY_INDEX			= "index";
		public const string KEY_VALUE           = "value";

		/// <summary>
		/// Values of the "type" key; "delay" is also the key that holds a delay command's duration.
		/// </summary>
		public const string CT_WIDGET_TAP		= "widget_tap";
		public const string CT_BUILDING_TAP		= "building_tap";
		public const string CT_SCROLL_TO_OBJECT	= "scroll_to_object";
		public const string CT_WAIT_FOR_SCENE	= "wait_for_scene";
		public const string CT_WAIT_FOR_SCENE_UNLOAD = "wait_for_scene_unload";
		public const string CT_DELAY			= "delay";

		public const string POS_TOP				= "top";
		public const string POS_LEFT			= "left";
		public const string POS_RIGHT			= "right";
		public const string POS_CENTER			= "center";
		public const string POS_BOTTOM			= "bottom";
		public const string POS_BOTTOM_LEFT		= "bottom_left";
		public const string POS_BOTTOM_RIGHT	= "bottom_right";
		public const string POS_TOP_LEFT		= "top_left";
		public const string POS_TOP_RIGHT		= "top_right";

		/// <summary>
		/// Member names match the POS_ strings one for one, so a position string can be parsed by
		/// enum name.
		/// </summary>
		public enum EPos
		{
			top,
			left,
			right,
			center,
			bottom,
			bottom_left,
			bottom_right,
			top_left,
			top_right
		}

		public static EPos ToPos(string strPos)
		{
			return StringUtils.ParseEnum<EPos>(strPos);
		}
	}
}
