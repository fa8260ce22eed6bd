/*
 * Slot data for one item set, keyed by set id through GetDataName, carrying its presenter, item
 * data and the shared info dialog.
 */
using Slots;

namespace FlirtCity.ShowRoom
{
	public class ShowRoomSlotData : BaseSlotData
	{
		public ShowRoomPresenter presenter;
		public int setId;
		public ShowRoomPresenter.ItemsToShowStruct itemsData;
		public ItemDialog itemInfoDialog;

		public ShowRoomSlotData( ShowRoomPresenter presenter, int setId, ShowRoomPresenter.ItemsToShowStruct itemsData, ItemDialog itemInfoDialog )
		{
			this.presenter = presenter;
			this.setId = setId;
			this.itemsData = itemsData;
			this.itemInfoDialog = itemInfoDialog;
		}

		public override string GetDataName()
		{
			return setId.ToString();
		}
	}
}
