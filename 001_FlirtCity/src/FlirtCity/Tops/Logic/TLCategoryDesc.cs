namespace FlirtCity.Tops.Logic
{
	/// <summary>
	/// What a top is: its server id, name, title and description, its tab icon and the icon of its
	/// rating value.
	/// </summary>
	public class TLCategoryDesc
	{
		public string id;
		public string name;
		public string title;
		public string description;
		public string icon;
		public string ratingIcon;
		public string panelIconName;
	}
}
