namespace DropItems
{
	/// <summary>
	/// One drop item: its drop id on the server, the item it gives and the player whose house or
	/// show it lies in.
	/// </summary>
	public class DIItemData
	{
		public int dropID;
		public int itemID;
		public int playerSysID;
	}
}
