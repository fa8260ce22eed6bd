namespace FlirtCity.Tops.Logic
{
	/// <summary>
	/// One line of a rank table: the player, its place (0 when not in the rating), the change of
	/// place since the last table (none when unknown), its rating and its reward.
	/// </summary>
	public class TLPlayer
	{
		public Player playerData;
		public int place;
		public int? placeDelta;
		public int ratingValue;
		public int rewardValue;

		public bool hasRating
		{
			get { return place > 0; }
		}
	}
}
