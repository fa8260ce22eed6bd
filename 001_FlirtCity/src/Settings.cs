using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс для хранения глобальных настроек игры и конфигов
/// </summary>
public static class Settings
{
    /// <summary>
    /// The K and C letter sprite names are reused as the gift and help icons.
    /// </summary>
    public const string silverIconName = "coin_silver_phone";
    public const string goldIconName = "coin_gold_phone";
    public const string tiketsIconName = "icon_ticket";
    public const string expSpriteName = "heart-purple_phone";
    public const string kSpriteName = "liter-K_phone";
    public const string iSpriteName = "liter-I_phone";
    public const string cSpriteName = "liter-C_phone";
    public const string kicSpriteName = "KIS_icon"; //GAMEPROGR-10440 вместо кубика денег
    public const string giftsSpriteName = "liter-K_phone";
	public const string helpsSpriteName = "liter-K_phone";
    public const string energySpriteName = "icon_lightning";
	public const string energyBoostedSpriteName = "EnergyBoost";
    public const string timeSpriteName = "timeIcon";
    public const string expBonusSpriteName = "show_prize_icon";
    public const string MAX_ENERGY_ICON_NAME = "MaxEnergy";
    public const string SPINS_ICON_NAME = "Ticket";
    public const string energyEmptySpriteName = "EnergyLable";
    public const string expBonusEmptySpriteName = "HeartLable";
    public const string silverBonusEmptySpriteName = "BonusLable";

    public static string GetCoinSpriteName(bool isGold){
        return isGold?goldIconName:silverIconName;
    }

    private static Action OnAnimationsSettingChanged;
    public static event Action OnSoundChanged;

    public static int houseShopUnlockLevel;
    public static int[] levels;

    public static Vector3 CityCameraPosition = new Vector3(2.77f, 0f, -10.0f);
    public static int FBBuffShopEnable = 1;
    public static int FBWeekTopsEnable = 1;
	public static int baseEnergy = 10; // стартовое значение kappa
    public static int bonusCellsCount = 18; // количество бонусных ячеек в глобал магазине - GAMEPROGR-2557
    public static float gold2silver = 20f; // kappa
    public static float itemSellCoeff = 0.5f; // K вещи будет стоить в магазине = оригинальная цена * itemSellCoeff
    public static int maxScore = 120;
    public static float money2gold = 3f; // kappa
    public static string newDayTime = "03:00:00"; // Таймер обновления списка друзей - GAMEFLAKES-218
    public static string newWeekDay = "Sunday";
    public static string newWeekMoment = "Sunday 16:00:00";
    public static string newWeekTime = "16:00:00";
    public static int notepadSize = 20;
    public static int oneWheelTurnCost = 1;
    public static int pinNoteCost = 1; // Цена закрепления записки kappa
    public static float[] showBonusesByType = new float[] { 1f, 1.2f, 1.5f }; // kappa
	/// <summary>
	/// 100500 as an energy cost puts those show types out of reach in practice.
	/// </summary>
	public static int[] showEnergyCost = new int[] { 3, 4, 6, 100500, 100500 } ; // стоимость шоу в энергии kappa
	public static int[] showLevelsByType = new int[] { 1, 5, 15, 1, 1 }; // минимальный левел для проведения шоу kappa
    public static int showWinExp = 5; // exp игрока за выигрыш в русском шоу kappa
	public static float showWinMoneyCoeff = 2.0f; // множитель выигрыша в шоу kappa
    public static int socProfileLinkCost = 1; //Стоимость переход к профайлу друга GAMEFLAKES-217
    public static int startEnergyCount = 10; // kappa
	/// <summary>
	/// Starting value only; it can change depending on the skin tone the item is applied to.
	/// </summary>
	public static int superEnergeticId = 815; // id предмета который увеличивает восстановление энергии J - первоначальное значение (!), оно может изменяться в зависимости от применения этого предмета к определеному скин-тону
    public static int timeEnergy = 600; //пополнения энергии (секунды)kappa
	public static int unlockCoeff = 1;	// коэффициент для разлочки магаинов kappa
	public static int workEventMinuteLength = 60; //длительность одного минутного эвента в социальной работе (seconds) kappa
    public static int workSpeedUpCost = 1; //цена ускорения работы, т.е. 1 минута социальной работы = workSpeedUpCost монет  kappa
    public static List<int> defaultItems = new List<int>() ; // GAMEPROGP-22  также сюды относятся вещи, прически, усы и бороды
    public static List<int> adVideoCheatsEnabled = new List<int>() ; // кол-во просмотров видео рекламы чтобы получить чит
    public static int WOFAdsSpinsAmmo = 1;
    public static readonly string[] SHOP_LOC_NAMES = { "Thrift Shop", "Discount Store", "Slop Shop", "Boutique", "Emporium", "Fashion Center", "Haute Couture" }; // GAMEPROGR-2715
    public static readonly string[] SHOP_ICONS_NAMES = { "thrift_shop", "discount_store", "slop_shop", "boutique", "emporium", "fashion_center", "haute_couture" };

    public static int[] defaultCharacterMale = { 60, 82, 150, 88, 262, 381, 23 };
    public static int[] defaultCharacterFemale = { 46, 65, 220, 86, 7, 3, 209 };

    public static int[] shopsOpenLevels = { 1, 2, 7, 10, 17, 24, 30 };

    public static Dictionary<int, ShopInfo> shopsInfo = new Dictionary<int, ShopInfo>();

    public enum ErrorCodes
    {
        newUser = 100500
    }

    public struct ShopInfo
    {
        public int level;
        public int price;
        public string[] img;
        public ShopInfo(int level, int price, string imgMale, string imgFemale)
        {
            this.level = level;
            this.price = price;
            // Index 0 holds the male image and index 1 the female image.
            img = new string[2];
            img[0] = imgMale;
            img[1] = imgFemale;
        }
        public static ShopInfo ParseJson(SimpleJSON.JSONNode json)
        {
            // int.Parse throws when level or price is missing or not a number.
            int level = int.Parse(json["level"]);
            int price = int.Parse(json["price"]);
            string imgM = json["images"]["m"];
            string imgF = json["images"]["f"];
            return new ShopInfo(level, price, imgM, imgF);
        }
    }

    public static UserResource anonymousLoginBonus;

    public static int sLastVisitedShop;
		
	public static void Init()
	{
        // Notifications are synced once settings load, as the stored value is unknown until then.
        User.instance.settings.OnSettingsLoaded += OnUserSettingsLoaded;
	}

    private static void OnUserSettingsLoaded()
    {
        Notifications.NotificationsManager.instance.SetEnabled(notificationsEnabled);
    }
	
	public static bool musicEnabled
	{
		get { return User.instance.settings.GetBool("bMusicEnabled", true); }
        // Writes are skipped when the value is unchanged, so saves and sound events fire only on a
        // real change.
        set {
            if (musicEnabled == value){
                return;
            }
            User.instance.settings.SetBool("bMusicEnabled", value);
            User.instance.settings.Save();
            SaveCalls.Call(OnSoundChanged);
        }
	}
	
	public static bool soundsEnabled
	{
        get { return User.instance.settings.GetBool("bSoundsEnabled", true); }
        set {
            if (soundsEnabled == value){
                return;
            }
            User.instance.settings.SetBool("bSoundsEnabled", value);
            User.instance.settings.Save();
            SaveCalls.Call(OnSoundChanged);
        }
	}

	public static bool notificationsEnabled
	{
		get { return User.instance.settings.GetBool("bNotificationsEnabled", true); }
		set { 
			if (notificationsEnabled == value){
				return;
			}
			// The notifications manager is updated before the value is saved.
			Notifications.NotificationsManager.instance.SetEnabled(value);
			User.instance.settings.SetBool("bNotificationsEnabled", value);
			User.instance.settings.Save();
		}
	}
	
	public static bool animationsEnabled = true;

    /// <summary>
    /// Only direct children are searched; returns null when there is no match.
    /// </summary>
    public static GameObject FindChildInObject(GameObject go, string childName)
    {
        foreach (Transform child in go.transform)
        {
            if (child.gameObject.name == childName)
                return child.gameObject;
        }

        return null;
    }

	/// <summary>
	/// shopsOpenLevels must be in ascending order. Levels below 1 give 0 and levels from the last
	/// open level up give the last index. Example: level 9 lies in [7, 10), so 2.
	/// </summary>
	public static int GetShopIdByLevel(int level)
	{
		if (level < 1) {
						return 0;
				}
		
		for (int i = 0; i < shopsOpenLevels.Length - 1; i++) {
			
			if(level >= shopsOpenLevels[i] && level < shopsOpenLevels[i+1])
					return i;
		}
		
		return shopsOpenLevels.Length - 1;
	}

}
