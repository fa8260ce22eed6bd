/*
 * Static entry points that turn rewards, prices, training results, skill gains and item counts
 * into arrays of TopPanelChangeAnimManager.DeltaData and pass them to
 * TopPanelChangeAnimManager.instance.OnResourceChanged. Each Transform overload only forwards its
 * position to the Vector3 overload. StartAnimation uses the length the manager returns: it calls
 * the optional callback at once when the length is near zero, or defers it through
 * WaitAnimationObject. A waiting object keeps itself in a static set until its Timer call fires,
 * or until a game restart or scene unload drops the callback without calling it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Вспомогательный класс для вызова анимаций показывающих изменения ресурсов игрока в топ панели
/// </summary>
public static class TopPanelChangeAnimHelper
{
	#region Public methods
    /// <summary>
	/// Запустить анимацию получения бонуса за дейли-миссию
	/// </summary>
	public static void AnimDailyBonus(Transform fromPos, DailyBonus.DayReward_t reward, Action waitCallback = null)
    {
        // fromPos must not be null; only its world position is used.
        AnimDailyBonus(fromPos.position, reward, waitCallback);
    }

	/// <summary>
	/// Запустить анимацию получения бонуса за дейли-миссию
	/// </summary>
	public static void AnimDailyBonus(Vector3 fromPos, DailyBonus.DayReward_t reward, Action waitCallback = null)
    {
        List<TopPanelChangeAnimManager.DeltaData> list = new List<TopPanelChangeAnimManager.DeltaData>();
        // Only positive gold and tickets are added, so a reward with neither gives an empty array;
        // the manager then returns 0 and any callback runs immediately.
        if (reward.gold > 0)
        {
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.Gold, reward.gold));
        }

        if (reward.tickets > 0)
        {
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.Tickets, reward.tickets));
        }

        StartAnimation(fromPos, list.ToArray(), waitCallback);
    }

	/// <summary>
	/// Запустить анимацию изменения ресурсов игрока вообще
	/// </summary>
	public static void AnimUserResources(Transform fromPos, IList<UserResource> resources, Action waitCallback = null, bool forceMockView = false)
    {
        AnimUserResources(fromPos.position, resources, waitCallback, forceMockView);
    }

	/// <summary>
	/// Запустить анимацию изменения ресурсов игрока вообще
	/// </summary>
	public static void AnimUserResources(Vector3 fromPos, IList<UserResource> resources, Action waitCallback = null, bool forceMockView = false)
    {
        // One DeltaData per resource, in list order; resources must not be null.
        var deltaData = new TopPanelChangeAnimManager.DeltaData[resources.Count];
        for (int i = 0; i < deltaData.Length; i++)
        {
            deltaData[i] = CreateFromUserResource(resources[i]);
        }

        // forceMockView is passed through, so the manager skips the path animation and the fly
        // label targets the mock view.
        StartAnimation(fromPos, deltaData, waitCallback, forceMockView);
    }

	/// <summary>
	/// Запустить анимацию изменения ресурсов игрока вообще
	/// </summary>
	public static void AnimUserResource(Transform fromPos, UserResource resource, Action waitCallback = null)
    {
        AnimUserResource(fromPos.position, resource, waitCallback);
    }

	/// <summary>
	/// Запустить анимацию изменения ресурсов игрока вообще
	/// </summary>
	public static void AnimUserResource(Vector3 fromPos, UserResource resource, Action waitCallback = null)
    {
        // A single-element array goes through the same path as AnimUserResources, but always with
        // forceMockView false.
        var deltaData = new TopPanelChangeAnimManager.DeltaData[] { CreateFromUserResource(resource) };  

        StartAnimation(fromPos, deltaData, waitCallback);
    }


	/// <summary>
	/// Запустить анимацию покупки
	/// </summary>
	public static void AnimItemPrice(Transform fromPos, Item item)
    {
        int gold;
        int silver;
        item.GetPrice(out silver, out gold, true);
        // The price is negated so a purchase shows as spending; for example, 100 silver and 5 gold
        // become deltas -100 and -5. No callback is passed.
        AnimMoney(fromPos, -silver, -gold, null);
    }


	/// <summary>
	/// Запустить анимацию покупки
	/// </summary>
	public static void AnimMoney(Transform fromPos, int silver, int gold, Action waitCallback = null)
	{
		AnimMoney(fromPos.position, silver, gold, waitCallback);
	}

	/// <summary>
	/// Запустить анимацию покупки
	/// </summary>
	public static void AnimMoney(Vector3 fromPos, int silver, int gold, Action waitCallback = null)
	{
		// With nothing to show, the method returns before StartAnimation, so a supplied
		// waitCallback is not invoked at all.
		if (silver == 0 && gold == 0)
		{
			return;
		}

        // CreateMoneyDeltaData leaves out zero amounts and puts silver before gold.
        List<TopPanelChangeAnimManager.DeltaData> list = CreateMoneyDeltaData(silver, gold);

        StartAnimation(fromPos, list.ToArray(), waitCallback);
    }

	/// <summary>
	/// Запустить анимацию тренировки в зале
	/// </summary>
	public static void AnimTraining(Transform fromPos, TrainingRoom.Data training, Action waitCallback = null)
	{
		AnimTraining(fromPos.position, training, waitCallback);
	}

	/// <summary>
	/// Запустить анимацию тренировки в зале
	/// </summary>
	public static void AnimTraining(Vector3 fromPos, TrainingRoom.Data training, Action waitCallback = null)
	{
        // The training cost is negated the same way as in AnimMoney, and the skill and ticket
        // entries are appended to that list.
        List<TopPanelChangeAnimManager.DeltaData> list = CreateMoneyDeltaData(-training.priceSilver, -training.priceGold);

	    var skillType = UserResource.EType.Undefined;
		// skillId 1, 2 and 3 map to Beauty, Intelligence and Style; any other id leaves Undefined,
		// and that entry is still added.
		switch (training.skillId)
		{
            case 1:
				skillType = UserResource.EType.Beauty;
				break;
            case 2:
				skillType = UserResource.EType.Intelligence;
				break;
            case 3:
				skillType = UserResource.EType.Style;
				break;
		}
		list.Add(new TopPanelChangeAnimManager.DeltaData(skillType, training.improveVal));
        
		// Tickets are deducted only when the gold price is zero; for example, priceGold 0 and
		// priceTicket 2 add -2 Tickets. With priceTicket 0 this adds a zero-delta entry.
		if (training.priceGold == 0)
		{
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.Tickets, -training.priceTicket));
		}

 
        StartAnimation(fromPos, list.ToArray(), waitCallback);
	}

	/// <summary>
	/// Запустить анимацию покупки
	/// </summary>
	public static void AnimWOFMoney(Transform fromPos, int spins, int gold, Action waitCallback = null)
	{
        AnimWOFMoney(fromPos.position, spins, gold, waitCallback);
	}

	/// <summary>
	/// Запустить анимацию покупки
	/// </summary>
	public static void AnimWOFMoney(Vector3 fromPos, int spins, int gold, Action waitCallback = null)
	{
		// As in AnimMoney, an all-zero change returns early and the callback is never called.
		if (spins == 0 && gold == 0)
		{
			return;
		}

		List<TopPanelChangeAnimManager.DeltaData> list = CreateWOFMoneyDeltaData(spins, gold);

        StartAnimation(fromPos, list.ToArray(), waitCallback);
	}

	/// <summary>
	/// Запустить анимацию роста навыка
	/// </summary>
	public static void AnimSkill(Transform fromPos, int skillId, int value, Action waitCallback = null)
	{
		AnimSkill(fromPos.position, skillId, value, waitCallback);
	}

	/// <summary>
	/// Запустить анимацию роста навыка
	/// </summary>
	public static void AnimSkill(Vector3 fromPos, int skillId, int value, Action waitCallback = null)
	{
		var skillType = UserResource.EType.Undefined;
		// Same mapping as AnimTraining, plus id 4 for Energy; unknown ids still produce an
		// Undefined entry.
		switch (skillId)
		{
            case 1:
				skillType = UserResource.EType.Beauty;
				break;
            case 2:
				skillType = UserResource.EType.Intelligence;
				break;
            case 3:
				skillType = UserResource.EType.Style;
				break;
            case 4:
				skillType = UserResource.EType.Energy;
				break;
		}
		List<TopPanelChangeAnimManager.DeltaData> list = new List<TopPanelChangeAnimManager.DeltaData>();
        list.Add(new TopPanelChangeAnimManager.DeltaData(skillType, value));

        StartAnimation(fromPos, list.ToArray(), waitCallback);
	}

	/// <summary>
	/// Запустить анимацию изменения предметов у игрока
	/// </summary>
	public static void AnimItems(Transform fromPos, Dictionary<Item, int> items, Action waitCallback)
	{
        // The array follows the dictionary's enumeration order. Each pair uses the item-id
        // constructor, with the count as the delta.
        var deltaData = new TopPanelChangeAnimManager.DeltaData[items.Count];
        int i = 0;
        foreach (KeyValuePair<Item, int> pair in items)
        {
            deltaData[i] = new TopPanelChangeAnimManager.DeltaData(pair.Key.id, pair.Value);
            i++;
        }
        StartAnimation(fromPos.position, deltaData, waitCallback);
	}
    
	/// <summary>
	///  Запустить анимацию применения предмета усиления
	/// </summary>
	public static void AnimUseBuff(Consumable buff)
	{
		List<UserResource> list = new List<UserResource>();
		// Index i of buff.stats maps to resourceTypes[i]; stats holds strings, and only the exact
		// text "0" is skipped.
		var resourceTypes = new UserResource.EType[] { UserResource.EType.Beauty, UserResource.EType.Intelligence, UserResource.EType.Style };
		for (int i = 0; i < 3; i++)
		{
            if (buff.stats[i] == "0")
            {
                continue;
			}

			// The stat string becomes the resource value; CreateFromUserResource parses it when
			// the resource's delta is zero.
			list.Add(new UserResource(resourceTypes[i], buff.stats[i]));
		}
        var deltaData = new TopPanelChangeAnimManager.DeltaData[list.Count];
		for (int j = 0; j < deltaData.Length; j++)
		{
            deltaData[j] = CreateFromUserResource(list[j]);
		}
        // Buffs take a separate path: no flying objects, no position, no length and no callback,
        // only OnStartBuffAnimation on the matching views.
        TopPanelChangeAnimManager.instance.OnResourceChangedByBuff(deltaData);
	}
    #endregion

    #region Private methods
    private static void StartAnimation(Vector3 fromPos, TopPanelChangeAnimManager.DeltaData[] deltaData, Action waitCallback, bool forceMockView = false)
    {
        // The manager returns 0 when no TopPanel exists or no deltas were given.
        float animLength = TopPanelChangeAnimManager.instance.OnResourceChanged(fromPos, forceMockView, deltaData);
        if (waitCallback != null)
        {
            // Lengths at or below this threshold count as zero, so the callback runs synchronously
            // inside this call.
            if (animLength > 0.000001f)
			{
				WaitAnimationObject.AddWaitObject(fromPos, waitCallback, animLength);
			}
			else
			{
                waitCallback();
			}
        }
    }

    /// <summary>
    /// Converts a UserResource: a nonzero delta is wrapped as is, otherwise the text value is
    /// parsed.
    /// </summary>
    private static TopPanelChangeAnimManager.DeltaData CreateFromUserResource(UserResource res)
    {
        if (res.delta != 0)
        {  
            return new TopPanelChangeAnimManager.DeltaData(res);
        }

        int value;
        // If parsing fails, value is 0. For Item resources the parsed number is the item id with
        // count 1, so "42" becomes item 42, +1.
        int.TryParse(res.value, out value); 
        if (res.type == UserResource.EType.Item)
        {
            return new TopPanelChangeAnimManager.DeltaData(value, 1); 
        }

        // For other types the parsed number is the delta; for example, Gold with value "50"
        // becomes +50.
        return new TopPanelChangeAnimManager.DeltaData(res.type, value);
    }

    private static List<TopPanelChangeAnimManager.DeltaData> CreateMoneyDeltaData(int silver, int gold)
    {
        List<TopPanelChangeAnimManager.DeltaData> list = new List<TopPanelChangeAnimManager.DeltaData>();
        if (silver != 0)
        {
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.Silver, silver));
        }

        if (gold != 0)
        {
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.Gold, gold));
        }

        return list;
    }

    private static List<TopPanelChangeAnimManager.DeltaData> CreateWOFMoneyDeltaData(int spins, int gold)
    {
        List<TopPanelChangeAnimManager.DeltaData> list = new List<TopPanelChangeAnimManager.DeltaData>();
        if (spins != 0)
        {
            // Same shape as CreateMoneyDeltaData, with WheelSpins in place of silver.
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.WheelSpins, spins));
        }

        if (gold != 0)
        {
            list.Add(new TopPanelChangeAnimManager.DeltaData(UserResource.EType.Gold, gold));
        }

        return list;
    }
	#endregion

    #region Inner classes
    /// <summary>
    /// Defers one callback until the Timer fires after the animation length, or cancels it on a
    /// game restart or scene unload.
    /// </summary>
    private class WaitAnimationObject
    {
        #region Fields
        /// <summary>
        /// Shared by all instances and created lazily in AddWaitObject; it holds every pending
        /// waiter.
        /// </summary>
        private static HashSet<WaitAnimationObject> sActiveObjects;

        private Action mCallback;
        #endregion

        #region ctor
        private WaitAnimationObject(Vector3 fromPos, Action callback, float delay)
        {
            mCallback = callback;
            // Registers the Timer call and both cancel events; Clear undoes exactly these three
            // registrations.
            Timer.instance.AddDelayCall(OnTimer, delay);
            GameModel.instance.OnGameRestart += Clear;

            SceneTeleporter.instance.OnSceneStartUnload += Clear;
        }
        #endregion

        #region Static methods
        public static void AddWaitObject(Vector3 fromPos, Action callback, float delay)
        {
            if (sActiveObjects == null)
            {
                sActiveObjects = new HashSet<WaitAnimationObject>();
            }

            // В конструкторе уже производятся все нужные действия по добавлению delayCall, подпиской на ивенты и т.д.
            // Поэтому нам нужно просто сохранить себе ссылку
            var item = new WaitAnimationObject(fromPos, callback, delay);
            // Private instances with no equality override, so each waiter is a distinct entry.
            sActiveObjects.Add(item);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Used both after firing and on cancel, so a callback runs at most once; after a cancel it
        /// never runs.
        /// </summary>
        private void Clear()
        {
            Timer.instance.Remove(OnTimer);
            GameModel.instance.OnGameRestart -= Clear;
            SceneTeleporter.instance.OnSceneStartUnload -= Clear;

            mCallback = null;
            sActiveObjects.Remove(this);
        }
        #endregion

        #region Callback methods
        private void OnTimer()
        {
            // The callback runs first, then the waiter unregisters itself.
            mCallback();
            Clear();
        }
        #endregion
    }
    #endregion
}
