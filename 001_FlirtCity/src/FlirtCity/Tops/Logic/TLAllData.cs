using System.Collections.Generic;

namespace FlirtCity.Tops.Logic
{
	/// <summary>
	/// All tops of the tops scene, in the server's order, one tab each.
	/// </summary>
	public class TLAllData
	{
		public readonly List<TLCategoryPair> allCategories = new List<TLCategoryPair>();

		/// <summary>
		/// The top whose tab icon has that name, or null.
		/// </summary>
		public TLCategoryPair GetCategoryByPanelIconName(string iconName)
		{
			return allCategories.Find(c => c.panelIconName == iconName);
		}
	}
}
