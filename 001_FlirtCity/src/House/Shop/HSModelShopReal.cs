/*
 * Supplies the base shop model's catalogue from the global Shop singleton's house items; all other
 * behaviour comes from HSModel.
 */
using System.Collections.Generic;

namespace House.Shop
{
	//============================================================
	//============================================================
	public class	HSModelShopReal:HSModel
	{
		//-----------------------------------------------------------
		// Protected Methods
		//-----------------------------------------------------------
		protected override IEnumerable<Furniture> GetAllFurniture()
		{
			return global::Shop.Instance.GetAllHouseItems();
		}
	}
}
