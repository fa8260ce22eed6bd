namespace Bank
{
	/// <summary>
	/// One real-money purchase: the card, where it was started, what it gives and extra key/value
	/// pairs for the server.
	/// </summary>
	public class PurchaseData
	{
		public enum ESourceName
		{
			bank,
			pack,
			specialOffer,
			restored
		}

		public class ExtraData
		{
			public string Key;
			public string Value;
		}

		public ESourceName sourceName { get; private set; }
		public BankCard card { get; private set; }
		public UserResource[] buyingResources { get; private set; }
		public ExtraData[] extraData { get; private set; }

		public PurchaseData(ESourceName sourceName, BankCard card, UserResource[] buyingResources, ExtraData[] extraData = null)
		{
			this.sourceName = sourceName;
			this.card = card;
			this.buyingResources = buyingResources;
			this.extraData = extraData ?? new ExtraData[0];
		}
	}
}
