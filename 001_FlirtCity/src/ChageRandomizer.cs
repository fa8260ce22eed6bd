/// <summary>
/// Player kinds, as the photo loaders number them (male 0, female 1).
/// </summary>
public static class ChageRandomizer
{
	public static class PlayerTypes
	{
		public const int Male = 0;
		public const int Female = 1;
	}
}
