using SimpleJSON;

namespace ActionEventNS
{
	/// <summary>
	/// Timed event that offers shop packs; params.items lists the pack item ids. Ids the shop does
	/// not know, or items that are no pack, stay null in the array.
	/// </summary>
	public class ItemPacks : ActionEvent
	{
		private PackItem[] mItems;
		private Utils.TimeMark mTimeMark;

		public override E_Type id
		{
			get { return E_Type.ItemPacks; }
		}

		public override bool HasSales(UserResource.EType type)
		{
			return false;
		}

		public PackItem[] GetItems()
		{
			return mItems;
		}

		public override int GetTime()
		{
			return mTimeMark == null ? 0 : mTimeMark.GetTimeToFinishAsInt();
		}

		public override void Parse(JSONNode data)
		{
			base.Parse(data);

			mTimeMark = new Utils.TimeMark(data["date_finish"].AsInt);

			JSONNode items = data["params"]["items"];
			mItems = new PackItem[items.Count];
			for (int i = 0; i < mItems.Length; i++)
			{
				mItems[i] = Shop.Instance.GetItemById(items[i].AsInt) as PackItem;
			}
		}

		protected override void Reset()
		{
			base.Reset();
			mItems = new PackItem[0];
			mTimeMark = null;
		}
	}
}
