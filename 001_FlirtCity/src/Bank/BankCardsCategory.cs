namespace Bank
{
	/// <summary>
	/// Groups of bank cards as the server lists them, and the resource each group sells.
	/// </summary>
	public static class BankCardsCategory
	{
		public enum ECategory
		{
			gold,
			silver,
			energy,
			pack,
			offer
		}

		public static UserResource.EType GetResourceType(ECategory category)
		{
			switch (category)
			{
				case ECategory.gold: return UserResource.EType.Gold;
				case ECategory.silver: return UserResource.EType.Silver;
				case ECategory.energy: return UserResource.EType.Energy;
				default: return UserResource.EType.Undefined;
			}
		}
	}
}
