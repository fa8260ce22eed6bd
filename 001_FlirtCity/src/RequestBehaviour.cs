/*
 * Sends game server requests and routes each JSON answer into the game's singletons. init fills an
 * array of handlers, indexed by the integer value of each Requests member, and passes it to a new
 * ServerCommunicator along with an error handler and an extra-data callback. The public Send, wait
 * and sender methods forward to that communicator. Most handlers read the "body" node and hand it
 * to User, Office, TVShow, Settings or other singletons; many reuse HandleGetCurrentUser when the
 * answer holds a full user snapshot. Event arrays go through HandleEvents, which feeds several
 * parsers and then dispatches each event by its "class" string.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using SimpleJSON;
using FlirtCity.Game;
using winSystem;

/// <summary>
/// Singleton component that owns the ServerCommunicator; it implements IDataContainer so that a
/// data reset also resets the communicator.
/// </summary>
public class RequestBehaviour : SingletonBehaviour<RequestBehaviour>, IDataContainer
{
	/// <summary>
	/// Created at the end of init. Every forwarding method except Send dereferences it without a
	/// check, so calling one of them before init throws NullReferenceException.
	/// </summary>
	private ServerCommunicator m_Communicator;
	
    /// <summary>
    /// Each member's integer value is used as an index into the handler array of length
    /// REQUEST_NUM. Values must therefore run consecutively from 0, and REQUEST_NUM must stay one
    /// past the highest real request: topsGetById = 129 with REQUEST_NUM = 130 gives slots 0 to
    /// 129.
    /// </summary>
    public enum Requests
    {
        login = 0,
        botUp = 1,
        buffBuy = 2,
        buyCoins = 3,
        buyWheelSpins = 4,
        buyProfileLink = 5,
        changeAvatar = 6,
        changeLanguage = 7,
        cheatBuy = 8,
        clearWheelOfFortune = 9,
        createUser = 10,
        energyBonusEventStart = 11,
        energyBuy = 12,
        exchangeReal = 13,
        friendUp = 14,
        getAchivements = 15,
        getActiveQuests = 16,
        getBots = 17,
        getCurrentUser = 18,
        getNews = 19,
        getNotepad = 20,
        getParameters = 21,
        buyShop = 22,
        getShop = 23,
        getShowTargets = 24,
        getShowTurn = 25,
        getSkillImprovements = 26,
        getUsers = 27,
        getWheelContent = 28,
        getWheelWinBonusId = 29,
        getWorks = 30,
        improveSkill = 31,
        itemBuy = 32,
        itemDrop = 33,
        itemSell = 34,
        itemUse = 35,
        itemTry = 36,
        itemUnTry = 37,
        itemUseAndTry = 38,
        itemDropAndUntry = 39,
        killMe = 40,
        pinNote = 41,
        receiveAdminBonus = 42,
        receiveDailyBonus = 43,
        receiveDailyBonusWheel = 44,
        receiveFriendUpBonus = 45,
        receiveWorkBonus = 46,
        receiveShowBonus = 47,
        setWish = 48,
        clearWish = 49,
        skipTask = 50,
        speedUpShow = 51,
        startShow = 52,
        superAction = 53,
        taskAddToLeftBarComplete = 54,
        taskGo2Url = 55,
        taskInviteFriendComplete = 56,
        taskJoin2CustomGroupComplete = 57,
        tutorialStep = 58,
        unpinNote = 59,
        updateUserData = 60,
        useBuff = 61,
        useEnergetic = 62,
        visitBot = 63,
        workCancel = 64,
        workComplete = 65,
        workSpeedUp = 66,
        workStart = 67,
        clearTriedItems = 68,
        craftStart = 69,
        craftSpeedUp = 70,
        receiveCraft = 71,
        itemsBuy = 72,
        publishWinPhoto = 73,
        receiveAchievementBonus = 74,
        getViral = 75,
        getNewVersion = 76,
        getHelpContent = 77,
        taskBuyGold = 78,
        sendSupportTicket = 79,
        receiveQuestBonus = 80,
        receiveLevelUp = 81,
        trackNotifications = 82,
        sysMetaInfoMobile = 83,
        rateUs = 84,
        settingsNeedMoney = 85,
        sysExceptionClient = 86,
        remindFriendReceiveBonus = 87,
        inviteFriendsSocial = 88,
        getBankCards = 89,
        getABTests = 90,
        trackClientEvent = 91,
        startSession = 92,
        trackQuestOpen = 93,
        uploadImage = 94,
        buyRaws = 95,
        getPromos = 96,
        buyRoom = 97,
        receiveHomeDropItem = 98,
        trackNeedMoneyAction = 99,
        taskHomeVisitKitchen = 100,
        getAnonymousToken = 101,
        getSocialAccountStatus = 102,
        joinToVirginSocialAccount = 103,
        joinToSocialAccountWithProgress = 104,
        clearHermitProgress = 105,
        statisticEvent = 106,
        setStartUserAppearance = 107,
        tutorialUseShop = 108,
        tutorialUseSalon = 109,
        socialConnectAnonimous = 110,
        isSwearingText = 111,
        sysClientError = 112,
        buyPromo = 113,
        itemBuyInApp = 114,
        buyPackage = 115,
        getShowFriendTargets = 116,
        trackEvent = 117,
        wheelFortuneSpinTrack = 118,
        setsTry = 119,
        videoAdSlots = 120,
        videoAdShowing = 121,
        videoAdReset = 122,
        videoAdConfirm = 123,
        topsList = 124,
        topsRankTableCurrent = 125,
        topsRankTableFriends = 126,
        topsRankTablePrevious = 127,
        topsReceiveReward = 128,
        topsGetById = 129,
        /// <summary>
        /// This is a count for sizing the handler array, not a request. A new request needs a value
        /// below it, and this value must then rise to match.
        /// </summary>
        REQUEST_NUM = 130,
    }
    

    /// <summary>
    /// Handlers receive the whole response node, not just its body. Most index "body" themselves,
    /// HandleGetWorks also reads "status", and HandleGetShop and HandleSetsTry pass the whole node
    /// on.
    /// </summary>
    public delegate void RequestHandler(JSONNode userData);
    public delegate void ErrorHandler(Requests req, JSONNode userData);
    static RequestHandler m_sHandlers = null;
    static ErrorHandler m_sErrorHandler = null;

    /// <summary>
    /// Set once in init. HandleEvents hands it every events array before any other parser sees that
    /// array.
    /// </summary>
    public EventParser eventParser { get; private set; }

    static Dictionary<string, int> m_sTopUrlById = new Dictionary<string, int>();

    static Action m_sContinuation;
    static Action m_sTransactionExperimentContinuation;

    public void RemoveWaitForAllRequestsCallback(System.Action callback)
    {
        m_Communicator.RemoveWaitForAllRequestsCallback(callback);
    }
    
    /// <summary>
    /// Registers a callback with the communicator; passing the same delegate instance to
    /// RemoveWaitForAllRequestsCallback withdraws it again.
    /// </summary>
    public void WaitForAllRequestsComplete(System.Action callback)
    {
        m_Communicator.WaitForAllRequestsComplete(callback);
    }
    
    public ILoadable GetRequestLoader()
    {
        return m_Communicator.GetRequestLoader();
    }

    /// <summary>
    /// WrapSender and UnwrapSender forward unchanged; the termination flag goes straight to the
    /// communicator.
    /// </summary>
    public void WrapSender(IRequestSender newSender)
    {
        m_Communicator.WrapSender(newSender);
    }
    
    public void UnwrapSender(bool termination)
    {
        m_Communicator.UnwrapSender(termination);
    }

    /// <summary>
    /// Because this is an explicit interface implementation, it can only be called through an
    /// IDataContainer reference, not on a RequestBehaviour variable.
    /// </summary>
    void IDataContainer.Reset() 
    {
        m_Communicator.Reset();
    }

    /// <summary>
    /// Stores the session id with a "SID=" prefix: a session_id of "abc" becomes "SID=abc".
    /// Registered for startSession, so later requests can use that session.
    /// </summary>
    private void HandleStartSession(JSONNode userData)
    {
        m_Communicator.SetSID("SID=" + (string)userData["body"]["session_id"]);
    }

    /// <summary>
    /// Builds the complete handler table before the communicator exists and passes it in at the
    /// end. Requests with no setHandler call, such as login (slot 0) or getNotepad, keep a null
    /// slot. Many different requests share HandleGetCurrentUser because their answers carry a user
    /// snapshot.
    /// </summary>
    protected override void init()
    {       
        name = "singletonRequestBehavior";

        eventParser = new EventParser();

        // The length comes from REQUEST_NUM, so every enum value has a slot.
        RequestHandler[] m_sHandlers = new RequestHandler[(int)Requests.REQUEST_NUM];

        setHandler(m_sHandlers, Requests.botUp, HandleBotUp);
        setHandler(m_sHandlers, Requests.buffBuy, HandleBuffBuy);
        setHandler(m_sHandlers, Requests.buyCoins, HandleBuyCoins);
        // exchangeReal answers are parsed like buyCoins answers, as a money update from the body.
        setHandler(m_sHandlers, Requests.exchangeReal, HandleBuyCoins);
        setHandler(m_sHandlers, Requests.itemBuyInApp, HandleItemBuyInApp);
        // The answers for wheel spins and for item drop, sell and use are handled as full user
        // snapshots, and so are the bonus receipts.
        setHandler(m_sHandlers, Requests.buyWheelSpins, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.cheatBuy, HandleCheatBuy);
        setHandler(m_sHandlers, Requests.energyBuy, HandleEnergyBuy);
        setHandler(m_sHandlers, Requests.friendUp, HandleFriendUp);
        setHandler(m_sHandlers, Requests.getAchivements, HandleGetAchivements);
        setHandler(m_sHandlers, Requests.getActiveQuests, HandleGetActiveQuests);
        setHandler(m_sHandlers, Requests.getBots, HandleGetBot);
        setHandler(m_sHandlers, Requests.getCurrentUser, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.getNews, HandleGetNews);
        setHandler(m_sHandlers, Requests.getParameters, HandleGetParameters);
        setHandler(m_sHandlers, Requests.buyShop, HandleBuyShop);
        setHandler(m_sHandlers, Requests.getShop, HandleGetShop);
        setHandler(m_sHandlers, Requests.getShowTargets, HandleGetShowTargets);
        setHandler(m_sHandlers, Requests.getShowTurn, HandleGetShowTurn);
        setHandler(m_sHandlers, Requests.getSkillImprovements, HandleGetSkillImprovements);
        setHandler(m_sHandlers, Requests.getUsers, HandleGetUsers);
        setHandler(m_sHandlers, Requests.getWheelWinBonusId, HandleGetWheelWinBonusId);
        setHandler(m_sHandlers, Requests.getWorks, HandleGetWorks);
        setHandler(m_sHandlers, Requests.improveSkill, HandleImproveSkill);
        setHandler(m_sHandlers, Requests.itemBuy, HandleItemBuy);
        setHandler(m_sHandlers, Requests.buyPackage, HandleBuyPackage);
        setHandler(m_sHandlers, Requests.itemDrop, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.itemSell, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.itemUse, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.itemTry, HandleItemTry);
        setHandler(m_sHandlers, Requests.itemUnTry, HandleItemUnTry);
        setHandler(m_sHandlers, Requests.itemUseAndTry, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.itemDropAndUntry, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.receiveAdminBonus, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.receiveDailyBonusWheel, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.receiveDailyBonus, HandleReceiveDailyBonus);
        setHandler(m_sHandlers, Requests.receiveFriendUpBonus, HandleReceiveFriendUpBonus);
        setHandler(m_sHandlers, Requests.receiveWorkBonus, HandleReceiveWorkBonus);
        setHandler(m_sHandlers, Requests.setWish, HandleSetWish);
        // clearWish reuses HandleSetWish, so its body must also be a bare integer that becomes the
        // new wish value.
        setHandler(m_sHandlers, Requests.clearWish, HandleSetWish) ;
        setHandler(m_sHandlers, Requests.skipTask, HandleSkipTask);
        setHandler(m_sHandlers, Requests.speedUpShow, HandleSpeedUpShow);
        setHandler(m_sHandlers, Requests.startShow, HandleStartShow);
        setHandler(m_sHandlers, Requests.superAction, HandleSuperAction);
        setHandler(m_sHandlers, Requests.useBuff, HandleUseBuff);
        setHandler(m_sHandlers, Requests.useEnergetic, HandleUseEnergetic);
        setHandler(m_sHandlers, Requests.workCancel, HandleWorkCancel);
        setHandler(m_sHandlers, Requests.workSpeedUp, HandleWorkSpeedUp);
        setHandler(m_sHandlers, Requests.workStart, HandleWorkStart);
        setHandler(m_sHandlers, Requests.clearTriedItems, HandleClearTriedItems);
        setHandler(m_sHandlers, Requests.craftStart, HandleCraftStart);
        setHandler(m_sHandlers, Requests.craftSpeedUp, HandleCraftSpeedUp);
        setHandler(m_sHandlers, Requests.receiveCraft, HandleReceiveCraft);
        setHandler(m_sHandlers, Requests.itemsBuy, HandleItemsBuy);
        setHandler(m_sHandlers, Requests.publishWinPhoto, HandlePublishWinPhoto);
        setHandler(m_sHandlers, Requests.receiveAchievementBonus, HandleReceiveAchivementBonus);
        setHandler(m_sHandlers, Requests.getNewVersion, HandleGetNewVersion);
        setHandler(m_sHandlers, Requests.getHelpContent, HandleGetHelpContent);
        setHandler(m_sHandlers, Requests.taskBuyGold, HandleTaskBuyGold);
        setHandler(m_sHandlers, Requests.receiveQuestBonus, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.receiveLevelUp, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.receiveShowBonus, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.settingsNeedMoney, HandleSettingsNeedMoney);
		// A static handler on another class fits the RequestHandler signature and fills the slot
		// in the same way.
		setHandler(m_sHandlers, Requests.sysMetaInfoMobile, GameConfigLoader.HandleMetaInfo);
        setHandler(m_sHandlers, Requests.getBankCards, HandleGetBankCards);
        setHandler(m_sHandlers, Requests.getABTests, HandleGetABTests);
        setHandler(m_sHandlers, Requests.buyRaws, HandleBuyRaws);
        setHandler(m_sHandlers, Requests.getPromos, HandleGetPromos);
        setHandler(m_sHandlers, Requests.buyRoom, HandleBuyRoom);
        setHandler(m_sHandlers, Requests.receiveHomeDropItem, HandleReceiveHomeDropItem);
        setHandler(m_sHandlers, Requests.startSession, HandleStartSession);
        setHandler(m_sHandlers, Requests.updateUserData, HandleGetCurrentUser);
        setHandler(m_sHandlers, Requests.buyPromo, HandleBuyPromo);
        setHandler(m_sHandlers, Requests.getShowFriendTargets, HandleGetShowFriendTargets);
        setHandler(m_sHandlers, Requests.setsTry, HandleSetsTry);
        setHandler(m_sHandlers, Requests.topsReceiveReward, HandleGetCurrentUser);

        // Created last so it receives the fully populated array. Errors go to
        // RequestErrorHandler.Handle and extra data goes to HandleExtraData.
        m_Communicator = new ServerCommunicator(m_sHandlers, RequestErrorHandler.Handle, HandleExtraData);    
    }

    /// <summary>
    /// Writes a single slot. A later call for the same request overwrites the earlier handler.
    /// </summary>
    private void setHandler(RequestHandler[] handlers, Requests req, RequestHandler handler)
    {
        handlers[(int)req] = handler;
    }
    
    /// <summary>
    /// Replaces a handler after init by passing the request's integer index to the communicator.
    /// </summary>
    public void SetHandler(Requests req, RequestHandler handler)
    {
        m_Communicator.SetHandler((int)req, handler);
    }

    /// <summary>
    /// Unlike the other forwarding methods, this quietly does nothing when the communicator has not
    /// been created yet. Any parameters go through as an object array.
    /// </summary>
    public void Send(Requests req, IGetRequestAnswer sender = null, params object[] par)
    {
        if (m_Communicator != null)
        {
            m_Communicator.Send(req, sender, par);
        }
    }

	/// <summary>
	/// Several prepared RequestFormat entries go to the communicator in a single call with one
	/// answer receiver.
	/// </summary>
	public void SendSeveral(IGetRequestAnswer sender, params RequestFormat[] requests)
	{
		m_Communicator.SendSeveral(sender, requests);
	}
	
	public void SendReadyRequest(IGetRequestAnswer sender, RequestFormat request)
	{
		m_Communicator.SendReadyRequest(sender, request);
	}

	public void ClearSender(IGetRequestAnswer sender)
	{
		m_Communicator.ClearSender(sender);
	}
	
    /// <summary>
    /// The payload is an already serialized string, so no parameter formatting happens here.
    /// </summary>
    public void SendMinorReadyRequest(Requests req, string data, IGetRequestAnswer sender = null)
    {
        m_Communicator.SendMinorReadyRequest(req, data, sender);
    }

    /// <summary>
    /// Replaces storage from body.store, then sets silver from moneyGame and gold from moneyReal,
    /// in that order.
    /// </summary>
    private void HandleBuyRaws(JSONNode userData)
    {
        Singleton<User>.instance.ParseStorage(userData["body"]["store"]);
        Singleton<User>.instance.SetSilver(userData["body"]["moneyGame"].AsInt);
        Singleton<User>.instance.SetGold(userData["body"]["moneyReal"].AsInt);
    }

    private void HandleGetPromos(JSONNode userData)
    {
    	// Reads promos into the user's action events.
    	Singleton<User>.instance.actionEvents.Parse(userData["body"]["promos"]);
    }
    
    private void HandleBuyRoom(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandleSettingsNeedMoney(JSONNode a_userData)
    {
        // The cast requires GetWindow to return a NotEnoughMoney instance for
        // EType.NotEnoughMoney; any other type throws InvalidCastException before Parse runs.
        winSystem.NotEnoughMoney window = (winSystem.NotEnoughMoney)Singleton<winSystem.WinManager>.instance.GetWindow(winSystem.BaseWindow.EType.NotEnoughMoney);
        window.Parse(a_userData["body"]);
    }
    
    private void HandleBuyShop(JSONNode json)
    {
        HandleGetCurrentUser(json);
    }

    /// <summary>
    /// Public handler that passes the entire response to ShopParser rather than its body.
    /// </summary>
    public void HandleGetShop(JSONNode data)
    {
        ShopParser.ParseShop(data);
    }

    private void HandleBotUp(JSONNode userData)
    {
        HandleEvents(userData["body"]["events"]);
    }

    /// <summary>
    /// A buff purchase is answered like a cheat purchase: storage and money are both refreshed.
    /// </summary>
    private void HandleBuffBuy(JSONNode userData)
    {
		Debug.Log("HandleBuffBuy");
        HandleCheatBuy(userData);
    }

    /// <summary>
    /// The money fields are read from the body itself, not from a nested node.
    /// </summary>
    private void HandleBuyCoins(JSONNode userData)
    {
        Singleton<User>.instance.ParseMoney(userData["body"]);
    }

    private void HandleItemBuyInApp(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    /// <summary>
    /// Shared by buffBuy, energyBuy and buyPackage. Storage comes from body.store and money from
    /// the body itself.
    /// </summary>
    private void HandleCheatBuy(JSONNode userData)
    {
        JSONNode body = userData["body"];

        Singleton<User>.instance.ParseStorage(body["store"]);
        Singleton<User>.instance.ParseMoney(body);
    }

	private void HandleEnergyBuy(JSONNode a_userData)
	{
		HandleCheatBuy(a_userData);
	}
			
    /// <summary>
    /// Only the events array of the answer is used; the rest of the body is ignored.
    /// </summary>
    private void HandleFriendUp(JSONNode a_userData)
    {
        HandleEvents(a_userData["body"]["events"]);
    }

    private void HandleReceiveHomeDropItem(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandleGetAchivements(JSONNode a_userData)
    {
		Singleton<Achievements>.instance.ParseAchievements(a_userData["body"]);
    }

    private void HandleGetActiveQuests(JSONNode a_userData)
    {
        Singleton<Quests>.instance.ParseActiveQuests(a_userData["body"]);
    }

    private void HandleGetBot(JSONNode a_userData)
    {
        Singleton<User>.instance.ParseBot(a_userData["body"]);
    }

    /// <summary>
    /// Central snapshot handler. An empty body (Count 0) only logs a warning and returns, so the
    /// User state stays as it was. When an "events" key is present, events are processed after
    /// User.Parse has applied the snapshot.
    /// </summary>
    private void HandleGetCurrentUser(JSONNode userData)
    {
        JSONNode body = userData["body"];

        if (body.Count == 0)
        {
            Debug.LogWarning("[RequestBehaviour] empty getCurrentUser body");
            return;
        }

        Singleton<User>.instance.Parse(body);

        if (JsonUtils.HasKey(body, "events"))
        {
            HandleEvents(body["events"]);
        }
    }

    private void HandleBuyPromo(JSONNode userData)
    {
    	HandleGetCurrentUser(userData);
    }

    private void HandleGetShowFriendTargets(JSONNode userData)
    {
        // Friend targets are added to the show's target set from the body.
        Singleton<ShowLogic.TVShow>.instance.targets.ParseFriendTargets(userData["body"]);
    }

    private void HandleSetsTry(JSONNode userData)
    {
        // Receives the whole response rather than its body.
        Singleton<User>.instance.tryedItemsFasade.ParseTrySets(userData);
    }

    private void HandleGetNews(JSONNode userData)
    {
        //журнал новостей
        Singleton<User>.instance.news.Parse(userData["body"]);
    }

    private void HandleGetNewVersion(JSONNode userData)
    {
        //есть информация об обновлениях
        if (JsonUtils.IsObject(userData["body"]))
        {
            Singleton<User>.instance.ParseUpdate(userData["body"]);
            // Whatever ParseUpdate read, the urgent flag is forced to false afterwards.
            Singleton<User>.instance.update.urgent = false;
        }
    }

    private void HandleGetHelpContent(JSONNode userData)
    {
        Singleton<HelpInfo>.instance.Parse(userData["body"]);
    }

    private void HandleTaskBuyGold(JSONNode userData)
    {
        HandleBuyCoins(userData);
    }

    /// <summary>
    /// Copies server configuration into static Settings fields. float.Parse uses InvariantCulture,
    /// so "0.5" parses the same under comma-decimal locales; int.Parse uses the current culture. A
    /// malformed value throws part way through, and every field after it keeps its old value.
    /// </summary>
    private void HandleGetParameters(JSONNode userData)
    {
		Debug.Log("HandleGetParameters");

        JSONNode body = userData["body"];

        Singleton<FCNotificationManager>.instance.ParseParams(body["notifications"]);
        Singleton<ItemCrossTypes>.instance.ParseServerData(body["itemCrossTypes"]);               

        Settings.FBBuffShopEnable = body["FBBuffShopEnable"].AsInt;
        Settings.FBWeekTopsEnable = body["FBWeekTopsEnable"].AsInt;

        Settings.baseEnergy = body["baseEnergy"].AsInt;
        Settings.bonusCellsCount = body["bonusCellsCount"].AsInt;
        Settings.houseShopUnlockLevel = body["decorationLevelStart"].AsInt;
        // Conversion rates are parsed from strings with a dot decimal separator.
        Settings.gold2silver = float.Parse(body["gold2silver"], CultureInfo.InvariantCulture);
        Settings.itemSellCoeff = float.Parse(body["itemSellCoeff"], CultureInfo.InvariantCulture);

        //парсинг  поля levels
        string elem = body["levels"];
        // A comma-separated string becomes a new array: "0,10,30" gives {0, 10, 30}. An empty
        // string splits into one empty entry, and int.Parse throws on it.
        string[] levels = elem.Split(',');
        Settings.levels = new int[levels.Length];
        for (int i = 0; i < levels.Length; ++i)
        {
            Settings.levels[i] = int.Parse(levels[i]);
        }

        Settings.maxScore = body["maxScore"].AsInt;
        Settings.money2gold = float.Parse(body["money2gold"], CultureInfo.InvariantCulture);
        Settings.newDayTime = body["newDayTime"];
        Settings.newWeekDay = body["newWeekDay"];
        Settings.newWeekMoment = body["newWeekMoment"];
        Settings.newWeekTime = body["newWeekTime"];
        Settings.notepadSize = body["notepadSize"].AsInt;
        Settings.oneWheelTurnCost = body["oneWheelTurnCost"].AsInt;
        Settings.pinNoteCost = body["pinNoteCost"].AsInt;

        //рейтинг бонусов за показ в разных информационных мероприятиях
        string showBonuses = body["showBonusesByType"].Value;
        // A new array is sized to the entry count, so "1,1.5" becomes {1.0, 1.5}.
        char[] ch = new char[1] { ',' };
        string[] rating = showBonuses.Split(ch);
        Settings.showBonusesByType = new float[rating.Length];
        for (int i = 0; i < rating.Length; ++i)
        {
            Settings.showBonusesByType[i] = float.Parse(rating[i], CultureInfo.InvariantCulture);
        }

        // Writes by index into the existing Settings array instead of creating a new one. The
        // array must already hold at least as many slots as the server sends, or
        // IndexOutOfRangeException is thrown; any extra old slots keep their values.
        string[] param = body["showEnergyCost"].Value.Split(ch);
        for (int i = 0; i < param.Length; ++i)
        {
            Settings.showEnergyCost[i] = int.Parse(param[i]);
        }

        // Filled in place, so it has the same length precondition as showEnergyCost.
        string[] requirement = body["showLevelsByType"].Value.Split(ch);
        for (int i = 0; i < requirement.Length; ++i)
        {
            Settings.showLevelsByType[i] = int.Parse(requirement[i]);
        }

        // Also written in place by position, so the existing array must be long enough for every
        // entry sent.
        JSONArray shopsOpenLevels = body["shopsOpenLevels"].AsArray;
        for (int i = 0; i < shopsOpenLevels.Count; i++)
        {
            Settings.shopsOpenLevels[i] = shopsOpenLevels[i].AsInt;
        }

        // Cleared first and then keyed by position 0 to Count-1, not by the JSON key names.
        JSONClass shopsInfo = body["shopsInfo"].AsObject;
        Settings.shopsInfo.Clear();
        for (int i = 0; i < shopsInfo.Count; i++)
        {
            Settings.shopsInfo.Add(i, Settings.ShopInfo.ParseJson(shopsInfo[i]));
        }

        Settings.showWinExp = body["showWinExp"].AsInt;
        Settings.showWinMoneyCoeff = float.Parse(body["showWinMoneyCoeff"], CultureInfo.InvariantCulture);
        Settings.socProfileLinkCost = body["socProfileLinkCost"].AsInt;
        Settings.startEnergyCount = body["startEnergyCount"].AsInt;
        Settings.superEnergeticId = body["superEnergeticId"].AsInt;
        Settings.timeEnergy = body["timeEnergy"].AsInt;
        Settings.unlockCoeff = body["unlockCoeff"].AsInt;
        Settings.workEventMinuteLength = body["workEventMinuteLength"].AsInt;
        Settings.workSpeedUpCost = body["workSpeedUpCost"].AsInt;
        // Cleared before refilling, so values from an earlier getParameters call do not pile up.
        Settings.adVideoCheatsEnabled.Clear();

        int[] cheats = JsonUtils.ToIntArray(body["adVideoCheatsEnabled"]);

        for (int i = 0; i < cheats.Length; ++i)
        {
            Settings.adVideoCheatsEnabled.Add(cheats[i]);
        }

        // Rebuilt from scratch from the itemsDefault array of ids.
        Settings.defaultItems.Clear();
        JSONArray defaultItemsArray = body["itemsDefault"].AsArray;
        for (int i = 0; i < defaultItemsArray.Count; i++)
        {
            Settings.defaultItems.Add(defaultItemsArray[i].AsInt);
        }

        //награда за вход
        string type = body["anonymousLoginBonus"][0]["type"];
        // Only the first element of anonymousLoginBonus is used. Its type's first letter is
        // upper-cased to match an EType member name, so "xyz" becomes "Xyz"; Enum.Parse throws
        // ArgumentException if no member matches.
        type = StringUtils.FirstLetterToUpper(type);
        Settings.anonymousLoginBonus = new UserResource((UserResource.EType)Enum.Parse(typeof(UserResource.EType), type),
                                                        (string)body["anonymousLoginBonus"][0]["value"]);

        // Room unlock data, support categories, daily bonus days and bank cards are each handed to
        // their own owner from this same body.
        Singleton<User>.instance.playerData.playerHouse.ParseRoomUnlockInfo(body["roomsInfo"]);
        Singleton<SupportManager>.instance.Parse(body["supportCategories"]);
        Singleton<DailyBonus>.instance.ParseDays(body["dailyBonuses"]);

        Bank.BankCards.Parse(body["bankCards"]);
    }

    private void HandleGetShowTargets(JSONNode a_userData)
    {
		Debug.Log("HandleGetShowTargets");

        // Adds show targets from the body.
        Singleton<ShowLogic.TVShow>.instance.targets.ParseAddTargets(a_userData["body"]);
    }

    private void HandleGetShowTurn(JSONNode a_userData)
    {
        Debug.Log("HandleGetShowTurn " + a_userData);
        // The whole response goes to the log before the body is parsed into the show.
        Singleton<ShowLogic.TVShow>.instance.Parse(a_userData["body"]);
    }

    private void HandleGetSkillImprovements(JSONNode userData)
    {
        // Skill improvements are parsed into the training room.
        Singleton<TrainingRoom>.instance.Parse(userData["body"]);
    }

    private void HandleGetUsers(JSONNode userData)
    {
        //список друзей
        Singleton<User>.instance.ParseFriends(userData["body"]);
        // Dispatched only after ParseFriends, so listeners see the newly loaded friend list.
        GameEventsDispatcher.DispatchSocialFriendListLoaded();
    }

    private void HandleGetWheelWinBonusId(JSONNode userData)
    {
        // The winning sector index is read from body.bonus.sector as an integer.
        Singleton<WheelData>.instance.OnGetWinSector(userData["body"]["bonus"]["sector"].AsInt);
    }

    private void HandleGetWorks(JSONNode userData)
    {
        //список доступных работ
        if (userData["status"].Value == "success")
        {
            Singleton<Office>.instance.ParseJobs(userData["body"].AsArray);
        }
    }

    private void HandleImproveSkill(JSONNode userData)
    {
        // The skill improvement result is parsed from the body.
        Singleton<User>.instance.ParseImproveSkill(userData["body"]);
    }

    private void HandleItemBuy(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandleBuyPackage(JSONNode userData)
    {
        HandleCheatBuy(userData);
    }

    private void HandleItemTry(JSONNode userData)
    {
        // The body is parsed into the user's tried items.
        Singleton<User>.instance.ParseItemTry(userData["body"]);
    }

    private void HandleItemUnTry(JSONNode userData)
    {
        // The item-untry answer goes to the same ParseItemTry call as item-try.
        Singleton<User>.instance.ParseItemTry(userData["body"]);
    }

    private void HandleReceiveDailyBonus(JSONNode a_userData)
    {
        HandleGetCurrentUser(a_userData);
    }

    private void HandleReceiveWorkBonus(JSONNode userData)
    {
        JSONNode body = userData["body"];

        // A body whose state is "in_progress" only updates the running work. A missing state or
        // any other state credits money and clears the active work.
        if (JsonUtils.HasKey(body, "state") && body["state"].Value == "in_progress")
        {
            Singleton<Office>.instance.ParseActiveWork(body);
        }
        else
        {
            Singleton<User>.instance.ParseMoney(body);
            Singleton<Office>.instance.ClearActiveWork();
        }
    }
    
    private void HandleSetWish(JSONNode a_userData)
    {
        // The body is a bare integer that becomes the player's wish value.
        Singleton<User>.instance.playerData.SetWish(a_userData["body"].AsInt);
    }

    private void HandleSkipTask(JSONNode a_userData)
    {
        // The body is a bare integer that becomes the new gold balance.
        Singleton<User>.instance.SetGold(a_userData["body"].AsInt);
    }

    private void HandleStartShow(JSONNode a_userData)
    {
		Debug.Log("HandleStartShow " + a_userData);
        // Energy is read before the show starts, and both come from the same body.
        Singleton<User>.instance.ParseEnergy(a_userData["body"]);
        Singleton<ShowLogic.TVShow>.instance.ParseStartShow(a_userData["body"]);
    }
    
    private void HandleSpeedUpShow(JSONNode a_userData)
    {
        // Speed-up and super-action answers both re-parse the full show state from the body.
        Singleton<ShowLogic.TVShow>.instance.Parse(a_userData["body"]);
    }

    private void HandleSuperAction(JSONNode a_userData)
    {
        Debug.Log("HandleSuperAction " + a_userData);
        Singleton<ShowLogic.TVShow>.instance.Parse(a_userData["body"]);
    }

    private void HandleUseBuff(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandleUseEnergetic(JSONNode userData)
    {
        JSONNode body = userData["body"];
        // Energy comes from the body itself and storage from body.store.
        Singleton<User>.instance.ParseEnergy(body);
        Singleton<User>.instance.ParseStorage(body["store"]);
    }

    private void HandleWorkCancel(JSONNode userData)
    {
        // Unlike the other event handlers, this passes the body itself to HandleEvents, so the
        // body is read as the events array.
        Singleton<Office>.instance.ClearActiveWork();
        HandleEvents(userData["body"]);
    }

    private void HandleWorkSpeedUp(JSONNode userData)
    {
        // The active work is cleared before events are handled, so a "Work" event in the array can
        // set a new active work through ParseActiveWork.
        Singleton<Office>.instance.ClearActiveWork();
        Singleton<User>.instance.ParseMoney(userData["body"]);
        HandleEvents(userData["body"]["events"]);
    }

    private void HandleWorkStart(JSONNode userData)
    {
        // The work data sits under body.data rather than directly in the body.
        Singleton<Office>.instance.ParseActiveWork(userData["body"]["data"]);
    }

    private void HandleClearTriedItems(JSONNode userData)
    {
        // Clears the tried items; the response is not read.
        Singleton<User>.instance.ClearTriedItems();
    }

    private void HandleItemsBuy(JSONNode userData)
    {
        Debug.Log("HandleItemsBuy:" + userData);
        HandleGetCurrentUser(userData);
    }

    private void HandleCraftStart(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandleCraftSpeedUp(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandleReceiveCraft(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }

    private void HandlePublishWinPhoto(JSONNode userData)
    {
        // Only logs the answer; no state changes.
        Debug.Log("HandhePublishWinPhoto:" + userData);
    }

    private void HandleReceiveAchivementBonus(JSONNode userData)
    {
        HandleGetCurrentUser(userData);
    }
    
    /// <summary>
    /// The whole array goes to eventParser, then Inbox, then the drop-item parser. craft and
    /// buffManager are reset before the loop, so the Craft, Buff and Energetic cases rebuild them
    /// from this array alone: an array with no Buff or Energetic entries leaves no active buffs.
    /// </summary>
    private void HandleEvents(JSONNode events)
    {
        eventParser.ParseEvents(events.AsArray);

        Singleton<Inbox>.instance.ParseEvents(events.AsArray);

        Singleton<User>.instance.craft.Reset();
        Singleton<User>.instance.buffManager.Reset();
        Singleton<User>.instance.dropItemsData.ParseHouseEvents(events.AsArray);


        for (int i = 0; i < events.Count; ++i)
        {
            JSONNode data = events[i]["data"];            
            // endIn is read for every event but used only by the DailyBonus, Buff and Energetic
            // cases.
            int endIn = data["endIn"].AsInt;

            // Classes not listed, including AutoQuest, cause no action in this loop.
            switch((string)events[i]["class"])
            {
                case "DailyBonus":
                    {
                        // The completed flag is true only for state "complete". The notification
                        // timer is set only for "in_progress"; any other state sets neither.
                        bool bonusCompleted = data["state"].Value == "complete";
                        Singleton<DailyBonus>.instance.Parse(data, bonusCompleted);

                        if (data["state"].Value == "in_progress")
                        {
                            Singleton<DailyNotification>.instance.SetEndInTime(endIn);
                        }
                    }
                    break;

                case "Work":
                    {
                        Singleton<Office>.instance.ParseActiveWork(data);
                    }
                    break;

                    case "AutoQuest":
                        break;

					case "Buff":
					{
                        // Only buffs still in progress are registered; finished ones are dropped.
                        if (data["state"].Value == "in_progress")
                        {
                            AddActiveBuff(data, endIn);
                        }
                    }
                    break;

                case "Craft":
                    {
                        HandleCraftEvent(data);
                    }
                    break;

                case "AchieveBonus":
                    {
                        Singleton<User>.instance.playerData.achievements.OnAchievementBonusEvent(data);
                    }
                    break;

				case "QuestComplete":
					{
						Singleton<Quests>.instance.ParseQuestEvent(data);
					}
					break;

                case "LevelUp":
                    {
                        LevelUpEvents.Parse(data);
                    }
                    break;

                case "RateUs":
                    {
                        Singleton<RateUs>.instance.Parse(data);
                    }
                    break;
                case "SocialConnect":
                    {
                        Singleton<SocialConnect>.instance.Parse(data);
                    }
                    break;
                case "DailyBonusWheel":
                    {
                        // The wheel result is applied only for a completed bonus, using the
                        // winning sector from the event.
                        if (data["state"].Value == "complete")
                        {
                            Singleton<WheelData>.instance.DailyBonus(data["wheelOfFortune"], data["winSector"].AsInt);
                        }
                    }
                    break;
                case "Energetic":
                    {
                        // An energy boost in progress is parsed into the user and also registered
                        // as a buff with the same endIn, so it appears in buffManager next to
                        // regular buffs.
                        if (data["state"].Value == "in_progress")
                        {
                            Singleton<User>.instance.ParseEnergyBoost(data);
                            AddActiveBuff(data, endIn);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a buff with its id from "id", ammo from "count" and length from the endIn passed in:
    /// count 3 and endIn 600 give ammo 3 and length 600.
    /// </summary>
    void AddActiveBuff(JSONNode dataJson, int endIn)
    {
        User.Buff buff = new User.Buff();
        buff.id = dataJson["id"];
        buff.ammo = dataJson["count"].AsInt;
        buff.length = endIn;
        Singleton<User>.instance.buffManager.Add(buff);        
    }
  
	/// <summary>
	/// Registered with the communicator in init. The same node goes to quests first and then to
	/// achievements.
	/// </summary>
	private void HandleExtraData(JSONNode data)
	{
   		Singleton<Quests>.instance.ParseExtraData(data);			
        Singleton<User>.instance.playerData.achievements.ParseExtraData(data);
    }

    private void HandleReceiveFriendUpBonus(JSONNode userData)
    {
        // Parses the body as a full user snapshot, but without the empty-body check and events
        // handling of HandleGetCurrentUser.
        Singleton<User>.instance.Parse(userData["body"]);
        Debug.Log("HandleReceiveFriendUpBonus " + userData);
    }

    private void HandleGetBankCards(JSONNode response)
    {
        // Bank cards are parsed from this body, the same way getParameters parses them.
        Bank.BankCards.Parse(response["body"]);
    }

    private void HandleGetABTests(JSONNode response)
    {
        // A/B test data is parsed into the user.
        Singleton<User>.instance.abTests.ParseABTests(response["body"]);
    }

    /// <summary>
    /// Overload that names the request by enum and sends a payload that is already serialized.
    /// </summary>
    public void SendReadyRequest(Requests req, string data, IGetRequestAnswer sender = null)
    {
        m_Communicator.SendReadyRequest(req, data, sender);
    }

    /// <summary>
    /// Takes the request name as a string, for calls that have no Requests member.
    /// </summary>
    public void SendUnknownReadyRequest(string req, string data, IGetRequestAnswer sender)
    {
        m_Communicator.SendUnknownReadyRequest(req, data, sender);
    }
    
    private void HandleCraftEvent(JSONNode json)
    {
        Singleton<User>.instance.craft.Parse(json);
    }
    
    public void SendCrashReport(string message, string stack)
    {
        // When offline it returns without sending, and TestInternetConnection has already shown
        // the no-connection dialog.
        if (!TestInternetConnection())
            return;

        JSONClass request = new JSONClass();
        request.Add("VersionApk", "2.6.26");
        request.Add("VersionData", FCConsts.buildTag);
        request.Add("TDS", TimeUtils.GetTimeStamp());
        request.Add("Msg", message);
        request.Add("Stack", stack);

        // Falls back to "unauthorized" when there is no player data or the player id is empty.
        string uid = "unauthorized";
        if (Singleton<User>.instance.playerData != null && !string.IsNullOrEmpty(Singleton<User>.instance.playerData.id))
        {
            uid = Singleton<User>.instance.playerData.id;
        }

        request.Add("uid", uid);
        request.Add("deviceInfo", GameModel.GetDeviceInfo());

        // Sent as sysExceptionClient with no answer receiver, so nothing reads the reply.
        m_Communicator.SendReadyRequest(Requests.sysExceptionClient, request.ToString(), null);
    }

    /// <summary>
    /// Checks only Unity's reachability flag, not whether the server answers. When the flag is
    /// NotReachable, each call shows a modal dialog with a restart button and a device-settings
    /// button, and returns false.
    /// </summary>
    public bool TestInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ModalDialogButtonData mdData = new ModalDialogButtonData("ET_REBOOT", () =>
            {
                // The green button restarts the whole game.
                GameModel.RestartGame();
            }, true, ModalDialogButtonData.EColor.Green, false);

            ModalDialogButtonData echooData = null;
            echooData = new ModalDialogButtonData("ET_SETTINGS",() =>
            {

                // The blue button opens the device settings.
                AppLauncher.OpenDeviceSettings();

            }, false, ModalDialogButtonData.EColor.Blue, false);

            ModalDialogInfo data2 = new ModalDialogInfo("ET_NETWORK_ERROR_NO_CONNECTION", mdData, echooData, false, true);
            Singleton<WinManager>.instance.ShowWindow(data2); //показ модального диалога 

            return false;
        }

        return true;
    }
}
