namespace ShowLogic
{
	/// <summary>
	/// Show type numbers as TVShow.GetShowType returns them (TVShow.EShowTypes as ints).
	/// </summary>
	public static class ShowType
	{
		public const int Classic = (int)TVShow.EShowTypes.Classic;
		public const int Vip = (int)TVShow.EShowTypes.Vip;
		public const int Blind = (int)TVShow.EShowTypes.Blind;
		public const int TreakShow = (int)TVShow.EShowTypes.TreakShow;
		public const int Quiz = (int)TVShow.EShowTypes.Quiz;
	}
}
