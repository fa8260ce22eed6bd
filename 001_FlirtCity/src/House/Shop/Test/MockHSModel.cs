/*
 * Test model with an empty catalogue, so Init builds no slot lists.
 */
using System.Collections.Generic;

namespace House.Shop.Test
{
	public class MockHSModel : HSModel
	{
		protected override IEnumerable<Furniture>	GetAllFurniture()
		{
			yield break;
		}
	}
}
