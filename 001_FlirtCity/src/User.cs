using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using Social;
using ItemsTrySystem;

public class User : Singleton<User>, IDataContainer
{
	private const int START_TUTORIAL_LEVEL = 1;
	public const int CLOTH_STATS_COUNT = 3;

	#region Private data
	
	/// <summary>
	/// -1 means the money has not been received from the server yet; Reset restores this value.
	/// </summary>
	private int _coin = -1;
	private int _gold = -1;
	
	private UserStorage _storage = new UserStorage();
    private UserEnergy s_UserEnergy;

	#endregion

	#region Variables

	/// <summary>
	/// Bot ids.
	/// </summary>
	public int[] botIds;
	private Player maleBot;
	private Player femaleBot;

	public bool isTester = false;
	private const string FEMALE = "f";
	private const string MALE = "m";
	public struct update_t
	{
		public string	imgUrl;
		public string[] messages;
		public bool		urgent;
	}
	public update_t update;

	public bool showUpdate = false;

	#endregion

	/// <summary>
	/// Friends information list.
	/// </summary>
	public List<Player> friends = new List<Player>();

	public UserBuffsManager buffManager = new UserBuffsManager();

	private Dictionary<int, bool> mBoughtShops = new Dictionary<int, bool>();
	
	/// <summary>
	/// Gets the color buff count for colorId.
	/// </summary>
	/// <returns> Return 0 if colorId does not exist </returns>
	/// <param name="colorId"> ColorId. </param>
	public int getColorBuffCount(int colorId)
	{
		// Missing color ids count as 0 buffs rather than throwing.
		if (colorBuffs.ContainsKey(colorId))
		{
			return colorBuffs[colorId];
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Gets the style buff count for style id.
	/// </summary>
	/// <returns>Return 0 if style id does not exist.</returns>
	/// <param name="styleId">Style identifier.</param>
	public int getStyleBuffCount(int styleId)
	{
		if (styleBuffs.ContainsKey(styleId))
		{
			return styleBuffs[styleId];
		}
		else
		{
			return 0;
		}
	}
	/// <summary>
	/// Determines whether StyleBuff is empty.
	/// </summary>
	public bool isStyleBuffEmpty()
	{
		return styleBuffs.Count == 0;
	}

	/// <summary>
	/// Get set bonuses that given item can provide.
	/// </summary>
	/// <returns>Return List of setBuff_t. Return empty list if Item does not provide any skill.</returns>
	/// <param name="ItemId">item id.</param>
	public List<setBuff_t> GetItemBuff(int ItemId)
	{
		List<setBuff_t> setbuffs;
		if (setBuffs.TryGetValue(ItemId, out setbuffs))
		{
			return setbuffs;
		}
		else
		{
			// A new empty list is returned each time, so callers cannot change the stored data
			// through it.
			return new List<setBuff_t>();
		}
	}

	public int getTryedColorBuffCount(int colorId)
	{
		return tryedItemsFasade.getTryedColorBuffCount(colorId);
	}
	public int getTryedStyleBuffCount(int styleId)
	{
		return tryedItemsFasade.getTryedStyleBuffCount(styleId);
	}
	public bool isTryedStyleBuffEmpty()
	{
		return tryedItemsFasade.isTryedStyleBuffEmpty();
	}
	public List<setBuff_t> GetTryedItemBuff(int itemId)
	{
		return tryedItemsFasade.GetTryedItemBuff(itemId);
	}


	public struct setBuff_t{
		public int skillId;
		public int sourceItemId;
		public string val;
	}

	private Dictionary<int, int> colorBuffs = new Dictionary<int, int>();
	private Dictionary<int, int> styleBuffs = new Dictionary<int, int>();
	private Dictionary<int, List<setBuff_t>> setBuffs = new Dictionary<int, List<setBuff_t>>();

	private void parseClothBonuses(JSONNode json)
	{
		if (JsonUtils.HasKey (json, "styleColors"))
			UserParseHelper.parseIntDictionaryData (colorBuffs, json ["styleColors"].AsObject);

		if (JsonUtils.HasKey (json, "styleStyle"))
			UserParseHelper.parseIntDictionaryData (styleBuffs, json ["styleStyle"].AsObject);

		if (JsonUtils.HasKey (json, "setBonuses"))
			UserParseHelper.parseSetDictionaryData (setBuffs, json ["setBonuses"].AsObject);
	}

	private void ParseBoughtShops(JSONNode json)
	{
		// Replaced wholesale on every parse; keys are shop numbers from the server and values map
		// "isBought" 0 to false and anything else to true.
		mBoughtShops.Clear();		
		JSONClass arr = json.AsObject;
		foreach (KeyValuePair<string, JSONNode> kvp in arr)
		{			
			// int.Parse throws on a non-numeric key or isBought value, and Add throws on a
			// duplicate key.
			mBoughtShops.Add(int.Parse(kvp.Key), int.Parse((string)kvp.Value["isBought"]) == 0 ? false : true);		
		}
	}

	/// <summary>
	/// Main user data.
	/// </summary>
	public Player playerData { get; private set; }

	/// <summary>
	/// Gets the coins.
	/// </summary>
	/// <value> The coin. </value>
	public int coin
	{
		get { return _coin; }
		private set
		{
			_coin = value;
		}
	}
	/// <summary>
	/// Gets the gold.
	/// </summary>
	/// <value> The gold. </value>
	public int gold
	{
		get
		{
			return _gold;
		}
		private set
		{
			_gold = value;
		}
	}

	/// <summary>
	/// Gets the tickets.
	/// </summary>
	/// <value> The tickets. </value>
	public int tickets { get; private set; }

	/// <summary>
	/// Gets the experience.
	/// </summary>
	/// <value> The experience. </value>
	public int exp { get; private set; }

	public int turnCountInWOF { get; private set; }

	public float craftCoef { get; private set; }

	/// <summary>
	/// Gets the eng.
	/// </summary>
	/// <value> The eng. </value>
	/// 
	public int maxEnergy { get { return s_UserEnergy.maxEnergy; } } 
	public int energy    { get { return s_UserEnergy.energy;    } }


	public bool isEnergyBoosted { get { return s_UserEnergy.currentBoostEndTime > 0; } }



	/// <summary>
	/// Time to the next energy.
	/// </summary>
	public float timeToNextEnergy { get { return s_UserEnergy.timeToNextEnergy; } } 


	/// <summary>
	/// Gets the coefficient second(WOF) bonus.
	/// </summary>
	/// <value> The bonus. </value>
	public int profitBonus { get; private set; }

	public string email { get; private set; }

	public UserSettings settings { get; private set; }

	#region Events

	public event Action OnResourcesChange;

	#endregion

	/// <summary>
	/// Level 0 marks a player who has not started yet.
	/// </summary>
	public bool isNewUser { get { return playerData.level == 0; } }

	public ItemsTryFasade tryedItemsFasade { get; private set; }
	public TryedItems tryedItems { get { return this.tryedItemsFasade.tryedItems; } }

    /// <summary>
    /// The main bot is the opposite sex of the player: a true sex flag picks the male bot.
    /// </summary>
    public Player mainBotFriend			{ get { return (this.playerData.sex) ? this.maleBot:   this.femaleBot; } }
    public Player secondaryBotFriend	{ get { return (this.playerData.sex) ? this.femaleBot: this.maleBot; } }

	public DropItems.DIRealServerData dropItemsData { get; private set; }

	public ABTests abTests { get; private set; }
	public UserNews news { get; private set; }
	public ActionEventNS.UserActionEvent actionEvents { get; private set; }
    public CraftingSystem craft = new CraftingSystem();

    public UserNewItemsInfo newItemsInfo = new UserNewItemsInfo();
    
    public User()
	{
		tryedItemsFasade = new ItemsTryFasade ();

		playerData = new Player();

		s_UserEnergy = new UserEnergy(addResourcesChangeCall);

		settings = new UserSettings();
		buffManager.Init();
		abTests = new ABTests();
		actionEvents = new ActionEventNS.UserActionEvent();
		this.actionEvents.OnActionEventsChange += this.addResourcesChangeCall;
		news = new UserNews(IsStartTutorial);
		this.dropItemsData = new DropItems.DIRealServerData();
	}

	public bool IsStartTutorial()
	{
		// The tutorial runs through level 1 inclusive.
		return this.playerData.level <= START_TUTORIAL_LEVEL;
	}

	#region Parsers

	/// <summary>
	/// Parse the specified json.
	/// </summary>
	/// <param name="a_json"> The json. </param>
	public void Parse(JSONNode a_json)
	{
		// Player data is parsed first because the stat update and tried-item refresh below read
		// from it.
		playerData.Parse(a_json);

		FlirtCity.ShopNS.StatsDiffCalculatorFactory.SafeUpdateCurrentStats( playerData.GetTotalBattleStats() );
		tryedItemsFasade.TryedItemsCallOnUpdate ();

		ParseMoney(a_json);
		exp = a_json["exp"].AsInt;
		tickets = a_json["tickets"].AsInt;
		craftCoef = a_json["craftCoef"].AsFloat;

		email = (string)a_json["email"];
		ParseEnergy(a_json);
		ParseStorage(a_json["store"]);
		profitBonus = a_json["profitBonus"].AsInt;


		this.parseClothBonuses (a_json);

		JSONNode triedDataNode;
		if( JsonUtils.TryGetValue(a_json, "triedData", out triedDataNode) )
		{
			tryedItemsFasade.ParseTryedItems (triedDataNode);
		}

		if (JsonUtils.HasKey (a_json, "settings"))
			this.settings.Parse (a_json ["settings"]);

		// Resource listeners are notified before shops are parsed, so a handler reading bought
		// shops during this call may see the previous state.
		addResourcesChangeCall();

		ParseBoughtShops(a_json["shops"]);
	}

	/// <summary>
	/// Parses the energy.
	/// </summary>
	/// <param name="json"> The json. </param>
	public void ParseEnergy(JSONNode json)
	{
		s_UserEnergy.Parse(json);
	}

	public void ParseEnergyBoost( JSONNode json )
	{
		s_UserEnergy.ParseBoost(json);
	}


	/// <summary>
	/// Parse ImproveSkill server answer
	/// </summary>
	/// <param name="json">Json.</param>
	public void ParseImproveSkill(JSONNode json)
	{
		// This answer nests money under "money" and uses different key names than ParseMoney.
		coin          = json["money"]["moneyIngame"].AsInt;
		gold         = json["money"]["moneyOutgame"].AsInt;
		tickets       = json["money"]["tickets"].AsInt;

		playerData.ParseSkills(json);
		addResourcesChangeCall();
	}

	/// <summary>
	/// Parses the money.
	/// </summary>
	/// <param name="json"> The json. </param>
	public void ParseMoney(JSONNode json)
	{
		coin = json["moneyGame"].AsInt;

		// Gold and wheel spins change only when their keys are present; coins are always
		// overwritten, defaulting to 0 if missing.
		if (JsonUtils.HasKey(json, "moneyReal"))
			gold = json["moneyReal"].AsInt;
		
		if (JsonUtils.HasKey(json, "spinsWheel"))
			turnCountInWOF = json["spinsWheel"].AsInt;

		addResourcesChangeCall();
	}
	#endregion

	/// <summary>
	/// Parses the item try.
	/// </summary>
	/// <param name="json"> The json. </param>
	public void ParseItemTry(JSONNode json)
	{
		tryedItemsFasade.ParseTryedItems (json);
	}

	/// <summary>
	/// Parses the storage.
	/// </summary>
	/// <param name="json"> The json. </param>
	public void ParseStorage(JSONNode json)
	{
		_storage.ParseStorage(json);
	}


	/// <summary>
	/// Checks if Shop Opened
	/// </summary>
	/// <returns><c>true</c>, if shop opened, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	[Obsolete("Use IsShopBought instead", false)]
	public bool IsShopOpened(int index)
	{
		// A player at or above the shop's level has it open without buying it.
		int shopOpenLevel = Settings.shopsOpenLevels[index];

		if (playerData.level >= shopOpenLevel)
			return true;
		else
			return IsShopBought(index);
	}

	public bool IsShopBought(int index)
	{
		bool aShopIsBought;
		// Bought-shop keys are one-based while the index is zero-based, so index 0 looks up key 1;
		// a missing key reads as not bought.
		mBoughtShops.TryGetValue(index + 1, out aShopIsBought);            
		return aShopIsBought;
	}

	/// <summary>
	/// Checks if can buy item by money
	/// </summary>
	/// <returns><c>true</c>, if buy was can, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	public bool IsCanBuy(Item a_item, RequestFormat req)
	{
		int needSoft;
		int needHard;

		a_item.GetPrice(out needSoft, out needHard, true);
		return CheckMoney(needHard, needSoft, req);
	}

	public bool CheckMoney(int needGold, int needCoin, RequestFormat buyRequestFormat, bool inShow = false)
	{
		// Gold is checked before coins, so when both fall short only the gold shortage is
		// reported.
		if (needGold > this.gold)
		{
			winSystem.WinHelper.NotEnoughMoney(needGold - this.gold, false, buyRequestFormat);
            return false;
		}
		if (needCoin > this.coin)
		{
			winSystem.WinHelper.NotEnoughMoney(needCoin - this.coin, true, buyRequestFormat);
            return false;
		}
		return true;
	}

	public void ClearTriedItems()
	{
		tryedItemsFasade.ClearTriedItems ();
	}

	public void SetSilver(int a_value)
	{
		coin = a_value;
		addResourcesChangeCall();
	}

	public void SetGold(int a_value)
	{
		gold = a_value;
		addResourcesChangeCall();
	}

	/// <summary>
	/// Gets the tried clothes.
	/// </summary>
	/// <returns> The tried clothes. </returns>
	public List<Item> GetTryedClothes()
	{
		return tryedItemsFasade.GetTryedClothes();
	}
	/// <summary>
	/// Gets the tried organs.
	/// </summary>
	/// <returns>The tried organs.</returns>
	public List<Item> GetTryedOrgans()
	{
		return tryedItemsFasade.GetTryedOrgans();
	}

	public List<Item> GetEquipedFurnitures()
	{
		List<Item> result = new List<Item>();
		return result;
	}

	public bool IsInStorage(int id)
	{
		return _storage.IsInStorage(id);
	}

	/// <summary>
	/// Parses the bot.
	/// </summary>
	/// <param name="json"> The json. </param>
	public void ParseBot(JSONNode json)
	{
		// Bots are parsed only once; a later call is ignored while both bots exist.
		if (this.maleBot != null && this.femaleBot != null)
			return;

		var botList = new List<int>();

		this.maleBot  = this.ParseBot(json, MALE);
		this.femaleBot = this.ParseBot(json, FEMALE);

		this.AddBots(this.maleBot, botList);
		this.AddBots(this.femaleBot, botList);

		// Friends stay sorted by ascending level after bots are added.
		this.friends.Sort(this.CompareFriendsByLevel);
		this.botIds = botList.ToArray();
	}

	public void ParseFriends(JSONNode json)
	{
		// Friends are appended without removing existing entries, so calling this twice duplicates
		// them.
		for (int i = 0; i < json.Count; ++i)
		{
			this.friends.Add(Player.CreateFromJSON(json[i]));
		}

		this.friends.Sort(this.CompareFriendsByLevel);
	}

	private Player ParseBot(JSONNode json, string key)
	{
		if (JsonUtils.HasKey(json, key))
		{
			Player bot = Player.CreateFromJSON(json[key]);

			// A bot with systemId 0 is treated as absent.
			if (bot.systemId != 0)
			{
				return bot;
			}
		}

		return null;
	}

	private void AddBots(Player bot, List<int> botList)
	{
		if (bot == null)
			return;

		this.friends.Add(bot);
		botList.Add(bot.systemId);
	}

	private int CompareFriendsByLevel(Player p1, Player p2)
	{
		return p1.level.CompareTo(p2.level);
	}

	public int GetStorageItemAmmoById(int id)
	{
		return _storage.GetStorageItemAmmoById(id);
	}

	
	public int GetStorageItemAmmoByItem(Item item)
	{
		return _storage.GetStorageItemAmmoByItem(item);
	}

	public void UseItem(int id)
	{
		_storage.UseItem(id);
	}

	public Player GetFriend(string id)
	{
		for (int i = 0; i < friends.Count; i++)
			if (friends[i].id == id)
				return friends[i];
		return null;
	}

	public List<Player> GetFrientsForTarget()
	{
		List<Player> result = new List<Player>();
		// Only friends of the opposite sex to the player are offered as targets.
		for (int i = 0; i < friends.Count; i++)
			if (friends[i].sex != playerData.sex)
				result.Add(friends[i]);
		return result;
	}

	/// <summary>
	/// Parses the social data.
	/// </summary>
	/// <param name="userData"> The user data. </param>
	/// <param name="setSex">	Set user sex. </param>
	public void ParseSocialData(SNUserData userData, bool setSex)
	{
		email = userData.email;
		playerData.ParseSocialData(userData, setSex);
	}

	private void addResourcesChangeCall()
	{
		// Changes are batched through the dispatcher so several updates in one frame raise
		// OnResourcesChange through a single queued call.
		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(OnResourcesChangePrivate, true);
	}

	private void OnResourcesChangePrivate()
	{
		SaveCalls.Call(OnResourcesChange);
	}

	public Player GetFriendBySocialID(string socialId)
	{
		for (int i = 0; i < friends.Count; ++i)
		{
			if (friends[i].id == socialId)
			{
				return friends[i];
			}
		}

		return null;
	}

	public Player GetFriendBySystemID(int systemId)
	{
		for (int i = 0; i < friends.Count; ++i)
		{
			if (friends[i].systemId == systemId)
			{
				return friends[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Gets the count of items by type.
	/// </summary>
	/// <returns>New dictionary in Item to ammo format.</returns>
	public Dictionary<Item, int> GetItemsFromStorageByType(Item.E_ItemType type)
	{
		return _storage.GetItemsByType(type);
	}

	public void ParseUpdate(JSONNode userData)
	{
		update = new update_t();
		update.imgUrl = (string)userData["img"];
		// Message count follows the "features" array; an absent array gives an empty list.
		update.messages = new string[userData["features"].Count];

		for (int i = 0; i < userData["features"].Count; ++i)
		{
			update.messages[i] = (string)userData["features"][i];
		}
		showUpdate = true;
	}

	public void UpdateUserInfo()
	{
		SNManager.instance.network.LoadUserData(UpdateUserInfo);
	}
	
	private void UpdateUserInfo(Social.SNUserData userData)
	{
		try
		{
			ParseSocialData(userData, false);
		
			JSONClass queryData = JsonUtils.CreateObject();
			queryData["birthday"]		= userData.birthday;
			queryData["email"]			= email;
			queryData["social_name"]	= playerData.name;
			queryData["social_name_last"] = playerData.surname;
			queryData["image_url"]		= playerData.photoUrl;

			RequestBehaviour.instance.SendReadyRequest
				(RequestBehaviour.Requests.updateUserData, queryData.ToString());
		}
		catch (EmptyUserDataException e)
		{
			Debug.LogException(e);
		}
	}

	public void Reset()
	{
		_coin = -1;
		_gold = -1;
		tryedItemsFasade.Reset ();
		playerData = new Player();
		s_UserEnergy.Reset();
		settings.Reset();
		profitBonus = 0;
		_storage = new UserStorage();
		maleBot = null;
		femaleBot = null;
		friends.Clear();
		buffManager.Reset();
		colorBuffs = new Dictionary<int, int>();
		styleBuffs = new Dictionary<int, int>();
		setBuffs = new Dictionary<int, List<setBuff_t>>();
		update = new update_t();
		showUpdate = false;
		// Listeners are dropped, so UI must subscribe again after a reset.
		OnResourcesChange = null;
		abTests.Reset();
		news.Reset();
        actionEvents.Reset();
        craft.Reset();
		this.dropItemsData.Reset();
        newItemsInfo.Reset();
    }

	public void DecrementWofSpins()
	{
		// No lower bound is applied, so it can go negative.
		--this.turnCountInWOF;
	}

	public class Buff
	{
		public string id;
		public int ammo;
		public float length;
	}
}
