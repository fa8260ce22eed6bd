/*
 * Holds one purchasable bank offer. Parse fills the id, amounts, in-game price, pay type and state
 * from server JSON, and UpdateRealPrice adds the store's price data. GetBuyingResources turns the
 * final amount into a single resource grant. Resource type and category are fixed at construction;
 * every other property has a private setter, so only Parse, UpdateRealPrice and Clone change them.
 */
using Core;
using SimpleJSON;

namespace Bank
{
	public class BankCard
	{
		public enum EState
		{
			normal = 0,
			popular = 1,
			super = 2,
			TEST = 3
		}
		
		public enum EPayType
		{
			silver = 0,
			gold = 1,
			money = 2
		}
		
		public string id {get; private set;}
		public string baseValue {get; private set;}
		public string bonusValue {get; private set;}
		public string finalValue {get; private set;}
		public EState state {get; private set;}
		public int systemPrice {get; private set;}
		public string realPrice {get; private set;}
		public float realPriceValue{get; private set;}
		public string currencyCode {get; private set;}
		public EPayType payType {get; private set;}
		
		private readonly UserResource.EType mResourceType;
		private readonly BankCardsCategory.ECategory mCategory;
		
		public BankCard(UserResource.EType aResourceType, BankCardsCategory.ECategory aCategory)
		{
			mResourceType = aResourceType;
			mCategory = aCategory;
		}
		
		public BankCardsCategory.ECategory category
		{
			get{return mCategory;}
		}

		public bool isRealMoney
		{
			get{ return payType == EPayType.money; }
		}

		/// <summary>
		/// Returns null when the resource type is Undefined, or when final is not an integer or is
		/// below 1. For example, final "150" yields one resource worth 150.
		/// </summary>
		public UserResource[] GetBuyingResources()
		{
			if(mResourceType == UserResource.EType.Undefined)
			{
				return null;
			}
			
			int value;
			
			if(!int.TryParse(finalValue, out value))
			{
				return null;
			}
			
			if(value < 1)
			{
				return null;
			}
			
			UserResource[] buyingResources = new UserResource[1];
			
			buyingResources[0] = UserResource.Create(mResourceType, value);
			
			return buyingResources;
		}
		
		public void Parse(JSONNode json)
		{
			id = (string)json["id"];
			baseValue = (string)json["base"];
			bonusValue = (string)json["bonus"];
			finalValue = (string)json["final"];
			systemPrice = json["price"].AsInt;
			// Enum.Parse is case-sensitive and throws when payType is missing or matches no member
			// name.
			payType = (EPayType) System.Enum.Parse(typeof(EPayType), (string) json["payType"]);
			state = StringUtils.ParseEnum<EState>(json["state"]);
		}
		
		public void UpdateRealPrice(SStoreInfo storeInfo)
		{
			// realPrice is only for display; realPriceValue carries the numeric amount.
			realPrice = string.Concat(StringUtils.ExtractNumbersChars(storeInfo.price), " ", storeInfo.currencyCode);

			currencyCode = storeInfo.currencyCode;
			// Converts store micros to units, e.g. 4990000 gives 4.99.
			realPriceValue = storeInfo.microPrice / 1000000.0f;
		}
		
		public BankCard Clone()
		{
			return new BankCard(mResourceType, mCategory)
			{
				id = id,
				baseValue = baseValue,
				bonusValue = bonusValue,
				finalValue = finalValue,
				state = state,
				systemPrice = systemPrice,
				realPrice = realPrice,
				realPriceValue = realPriceValue,
				currencyCode = currencyCode,
				payType = payType
			};
		}
	}
}
