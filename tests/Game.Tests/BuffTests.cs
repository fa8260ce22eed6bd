/*
 * These tests drive the buff shop, storage, energy, bank and special offers through the game's own
 * request pipeline against a server whose player state TestEnv holds in process. Each test begins
 * with LoggedIn, which seeds that state, resets the game's user and bank cards, and runs the login
 * requests so the game's singletons hold the server's answers. Screens are built in code with
 * Make, which fills unset public UI fields by reflection; BuffShop does this inside a sceneLoaded
 * handler while the teleporter loads the shop. Assertions compare the game's view with the
 * server's state and with the request names the server recorded.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using SimpleJSON;
using Notifications;
using winSystem;
using System.Reflection;
using FlirtCity.BuffShop.Packs;
using UnityEngine;
using Xunit;
using static Game.Tests.TestEnv;

namespace Game.Tests
{
    /// <summary>
    /// Buff shop, energy, storage, bank and offers: a logged-in player (the user record, the shop,
    /// the bank cards and the promos asked through the real RequestBehaviour from the GameServer stand-in),
    /// and the area's screens built as their scene holds them.
    /// </summary>
    [Collection("Engine")]
    public class BuffTests
    {
        /// <summary>
        /// Shop item ids the tests rely on. The assertions below pin their prices and effects: Buff
        /// costs 100 silver, Energetic costs 50 silver and adds 5 energy, and Pack costs 10 gold
        /// and stores 2 Buff and 1 Energetic.
        /// </summary>
        const int Buff = 9001, GoldBuff = 9002, Energetic = 9101, Cheat = 9201, Pack = 9301, RealPack = 9302;

        /// <summary>
        /// Read on every access, so it returns whatever instance the singleton holds at that moment
        /// rather than one captured earlier.
        /// </summary>
        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static User Player { get { return Singleton<User>.instance; } }

        /// <summary>Sends the requests and steps the engine until their answers are handled.</summary>
        static void Ask(params RequestBehaviour.Requests[] requests)
        {
            // Every request is queued first, in the order given, and only then does Settle step
            // the engine. The answers are therefore handled together, not one request at a time.
            foreach (var r in requests) Requests.Send(r);
            Settle();
        }

        /// <summary>The player logged in with 2 of 10 energy and what the seed adds.</summary>
        static TestEnv LoggedIn(Action<GameServer.PlayerState> seed = null)
        {
            // Each test owns its environment and disposes it through its using block.
            var env = new TestEnv(createdPlayer: true);
            // Set before the seed runs, so a seed can still override it. With this value the tests
            // expect Player.energy to read 2 after login.
            env.Server.State.User["energy"] = new JsonObject { ["energy"] = 2, ["nextAfter"] = 30 };
            // The seed changes the server state before any request is sent, so the login answers
            // already carry its changes.
            if (seed != null) seed(env.Server.State);
            // The game's data as a restart leaves it (User.Reset), then the login's answers.
            Player.Reset();
            // The card list is reached statically and outlives a test. It is emptied so that only
            // the cards from this login's getParameters answer are present.
            Bank.BankCards.Clear();
            // As the start's batches: the bank cards come with the parameters, the promos after them.
            Ask(RequestBehaviour.Requests.getShop, RequestBehaviour.Requests.getParameters,
                RequestBehaviour.Requests.getCurrentUser, RequestBehaviour.Requests.getPromos);
            return env;
        }

        /// <summary>A scene object as the editor leaves it: its unset UI fields point at children
        /// (prefab fields at inactive objects of their own), wired the same way.</summary>
        static T Make<T>(string name, Transform parent = null, int depth = 0) where T : Component
        {
            // The object is inactive while the component is added and wired. Unity then defers
            // Awake and OnEnable until SetActive(true), so they see the wired fields instead of
            // nulls.
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            Wire(c, depth);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Walks the component's type and its base types, stopping at the first one from the
        /// engine's own assembly. Only public instance fields declared at each level are touched,
        /// so engine base classes are left as they are.
        /// </summary>
        static void Wire(Component c, int depth)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // The cast goes through Unity's equality, so a destroyed object counts as
                    // unset. Fields of other kinds yield null here but match none of the branches
                    // below. Abstract types are skipped because they cannot be added as
                    // components.
                    if (f.GetValue(c) as UnityEngine.Object != null || f.FieldType.IsAbstract) continue;
                    // The match is case-sensitive, and "refab" catches both "prefab" and "Prefab"
                    // in a field name.
                    bool prefab = f.Name.IndexOf("refab", StringComparison.Ordinal) >= 0;
                    // Prefab fields are left unset once the chain is more than three levels deep.
                    // This bounds the recursion through prefabs whose own fields name further
                    // prefabs.
                    if (prefab && depth > 3) continue;
                    // Ordinary UI fields become children of the component, so
                    // GetComponentsInChildren finds them. Prefabs stay at the scene root.
                    Transform parent = prefab ? null : c.transform;
                    // GameObject and Transform fields get empty objects named after the field. A
                    // Transform field takes the new object's transform.
                    if (f.FieldType == typeof(GameObject)) f.SetValue(c, Child(f.Name, parent));
                    else if (f.FieldType == typeof(Transform)) f.SetValue(c, Child(f.Name, parent).transform);
                    else if (typeof(Component).IsAssignableFrom(f.FieldType))
                    {
                        // The field's type is known only at run time, so the generic Make is
                        // closed over it by reflection. "Make" names the single method of that
                        // name in this class.
                        var m = typeof(BuffTests).GetMethod("Make", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(f.FieldType);
                        // Passing depth + 1 makes nested components count toward the prefab depth
                        // limit.
                        var made = (Component)m.Invoke(null, new object[] { f.Name, parent, depth + 1 });
                        // Make returns the object active, so a prefab component has already been
                        // through activation before it is switched off here. From then on it stays
                        // inactive, like a prefab asset.
                        if (prefab) made.gameObject.SetActive(false);
                        f.SetValue(c, made);
                    }
                }
        }

        /// <summary>
        /// Only a named, active, empty object; unlike Make, it adds no component and no wiring.
        /// </summary>
        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>The game's singletons outlive EngineLoop.Reset; an object it destroyed without OnDestroy
        /// (one never activated) leaves its handler on their events.</summary>
        static void DropHandlersOfDestroyed(object owner, string eventName)
        {
            // Reads the private backing field that carries the event's name. If the type has no
            // such field, field is null and the next line throws.
            FieldInfo field = owner.GetType().GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance);
            var handlers = (Delegate)field.GetValue(owner);
            // The loop runs over a snapshot of the invocation list. When no handler is attached,
            // it runs over an empty array instead.
            foreach (Delegate h in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
                if (h.Target is UnityEngine.Object && (UnityEngine.Object)h.Target == null)
                    handlers = Delegate.Remove(handlers, h);
            // Writes the pruned delegate back; this is null when every handler was removed.
            field.SetValue(owner, handlers);
        }

        static bool Sent(TestEnv env, string request)
        {
            // The lock is taken on the server's player state, so this read doesn't overlap with
            // code holding the same lock.
            lock (env.Server.State) return env.Server.Game.Received.Contains(request);
        }

        static Consumable Item(int id) { return Shop.Instance.GetConsumableById(id); }

        /// <summary>
        /// The ids are sorted, so comparisons ignore the order of the slots.
        /// </summary>
        static int[] Ids(BaseBuffSlotContainer tab)
        {
            return tab.GetSlots().Select(s => s.item.id).OrderBy(i => i).ToArray();
        }

        static BuffSlotTypeContainer TypeTab(BuffSlotTypeContainer.E_StorageWindowItemType type)
        {
            var tab = Make<BuffSlotTypeContainer>(type.ToString());
            // The type is set after Make has activated the tab, so anything the tab reads in Awake
            // or OnEnable still sees the default type.
            tab.type = type;
            tab.slotPrefab = Make<BuffSlot>("slot");
            // Switched off so that it only serves as a template.
            tab.slotPrefab.gameObject.SetActive(false);
            return tab;
        }

        /// <summary>The buff shop scene with its tabs (packs, buffs, silver and gold bank with three card slots each,
        /// energy, show boosters), entered by the shortcut as the top panel's buttons do.</summary>
        static BuffShopSceneLogic BuffShop(string shortcut)
        {
            // Captured by the load handler. It stays null if no scene named BuffShop loads.
            BuffShopSceneLogic scene = null;
            Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> load = (loaded, mode) =>
            {
                // Any other scene loaded during the teleport is ignored.
                if (loaded.name != "BuffShop") return;
                var packs = Make<PackBuffTab>("packs");
                var buffs = Make<BISBuffSlotContainer>("buffs");
                var slot = Make<BuffSlot>("buffSlot");
                // The content is added after Make, under the slot. The slot is then deactivated so
                // it works as the buffs tab's prefab.
                slot.slotContent = Make<BuffSlotContent>("content", slot.transform);
                slot.gameObject.SetActive(false);
                buffs.slotPrefab = slot;
                var banks = new[] { Bank.BankCardsCategory.ECategory.silver, Bank.BankCardsCategory.ECategory.gold }.Select(category =>
                {
                    var bank = Make<BankTab>(category.ToString());
                    bank.category = category;
                    // The card slots are children of the tab, named card0 to card2, so the tests
                    // read them in that order through GetComponentsInChildren.
                    for (int i = 0; i < 3; i++) Make<Bank.View.BankSlot>("card" + i, bank.transform);
                    return bank;
                }).ToArray();
                var icons = Make<UIGrid>("icons");
                // One icon per tab, six in all, spaced 100 units apart vertically. The first icon
                // gets PacksTabIcon because the packs tab sits at index 0.
                for (int i = 0; i < 6; i++)
                {
                    var icon = Make<TabIcon>("icon" + i, icons.transform);
                    icon.transform.localPosition = new Vector3(0, -100 * i, 0);
                    if (i == 0) icon.gameObject.AddComponent<PacksTabIcon>();
                }
                // The grid is handed over as tabsIconsPrefab, so it is kept inactive like a
                // prefab.
                icons.gameObject.SetActive(false);
                var go = new GameObject("BuffShopScene");
                // The object stays inactive until every field is assigned, for the same reason as
                // in Make.
                go.SetActive(false);
                scene = go.AddComponent<BuffShopSceneLogic>();
                scene.tabsLogic = Make<BuffShopTabsLogic>("BuffShop", go.transform);
                scene.tabsIconsPrefab = icons;
                // The tab order is what the tests index by: 0 packs, 1 buffs, 2 silver bank, 3
                // gold bank, 4 energetic, 5 super action.
                scene.tabs = new BaseBuffTab[] { packs, buffs, banks[0], banks[1],
                    TypeTab(BuffSlotTypeContainer.E_StorageWindowItemType.Energetic), TypeTab(BuffSlotTypeContainer.E_StorageWindowItemType.SuperAction) };
                go.SetActive(true);
            };
            Program.RegisterScenes();
            Singleton<SceneTeleporter>.instance.Clear();
            DropHandlersOfDestroyed(Singleton<SceneTeleporter>.instance, "OnSceneStartUnload");
            // Attached only for this teleport. The finally removes it even when the wait fails, so
            // later loads don't build a second shop.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += load;
            try
            {
                Singleton<SceneTeleporter>.instance.GoByShortcut(shortcut);
                // Fails the test if loading hasn't ended within 20f of engine time.
                Assert.True(EngineLoop.RunUntil(() => !Singleton<SceneTeleporter>.instance.loadingInProgress, 20f));
            }
            finally { UnityEngine.SceneManagement.SceneManager.sceneLoaded -= load; }
            // One more step lets the newly built scene's first-frame work run, including Start,
            // before the test reads it.
            EngineLoop.Step();
            return scene;
        }

        [Fact]
        public void BuffShopTabsListWhatCanBeBoughtAndBuyingStoresIt()
        {
            // The beauty buff gives experience too: a row each, then its hours.
            using (var env = LoggedIn(s => s.Data["shop"]["items"].AsArray().First(i => (int)i["id"] == Buff)["expBonus"] = "3"))
            {
                // The top panel's energy button leads here: the scene starts its tabs on the one the shortcut names.
                BuffShopSceneLogic scene = BuffShop("BuffShop/energy");
                // The tab indices below follow the array built in BuffShop.
                BuffShopTabsLogic shop = scene.tabsLogic;
                var packs = (PackBuffTab)scene.tabs[0];
                var buffs = (BISBuffSlotContainer)scene.tabs[1];
                var energy = (BuffSlotTypeContainer)scene.tabs[4];
                var cheats = (BuffSlotTypeContainer)scene.tabs[5];
                // The "energy" shortcut opens the shop on tab 4.
                Assert.Same(energy, shop.activeTab);
                Assert.Equal(new[] { Energetic, 9102 }, Ids(energy));
                shop.ScrollTo(0, true);
                Assert.Equal(2, packs.GetComponentsInChildren<PackBuffSlot>().Length);
                shop.ScrollTo(1, true);
                Assert.Equal(new[] { Buff, GoldBuff }, Ids(buffs));
                shop.ScrollTo(5, true);
                // The super-action tab lists the Cheat item but not the Energetic one, so each tab
                // keeps only items of its own type.
                Assert.Contains(Cheat, Ids(cheats));
                Assert.DoesNotContain(Energetic, Ids(cheats));

                // Player.coin is the silver count; it is checked against the server's Silver
                // below.
                int silver = Player.coin;
                shop.ScrollTo(1, true);
                var bought = (BuffSlot)buffs.FindSlot(Buff);
                // The seeded expBonus adds the middle row. The sprite names are checked in the
                // order the rows appear.
                Assert.Equal(new[] { "liter-K_phone", "heart-red_phone", "icon_clock" }, bought.slotContent.GetComponentsInChildren<BuffParameter>()
                    .Select(p => p.icon.spriteName));
                // The count stays hidden while none of the item is stored.
                Assert.False(bought.ammoLabel.gameObject.activeSelf);
                bought.OnBuyClick();
                Settle();
                // Buff costs 100 silver, and the game and the server agree on the result.
                Assert.Equal(silver - 100, Player.coin);
                Assert.Equal(1, Player.GetStorageItemAmmoByItem(Item(Buff)));
                Assert.Equal(silver - 100, env.Server.State.Silver);
                // The answer refreshes the slot: it shows the count now stored.
                Assert.True(bought.ammoLabel.gameObject.activeSelf);
                Assert.Equal("x1", bought.ammoLabel.text);

                int gold = Player.gold;
                shop.ScrollTo(0, true);
                // The pack is picked by its title. Buying it for 10 gold adds 2 Buff to the 1
                // already stored, making 3, and adds 1 Energetic.
                packs.GetComponentsInChildren<PackBuffSlot>().First(p => p.titleLabel.text == Item(Pack).label).OnBuyButtonClick();
                Settle();
                Assert.Equal(gold - 10, Player.gold);
                Assert.Equal(3, Player.GetStorageItemAmmoByItem(Item(Buff)));
                Assert.Equal(1, Player.GetStorageItemAmmoByItem(Item(Energetic)));
            }
        }
    
        /// <summary>
        /// Sets the server's stored count for an item, keyed by the id as text.
        /// </summary>
        static void Store(GameServer.PlayerState state, int id, int count) { state.User["store"][id.ToString()] = count; }

        /// <summary>
        /// The casts throw if the tab isn't a slot container or the slot isn't a BuffSlot.
        /// </summary>
        static BuffSlot SlotOf(BaseBuffTab tab, int id) { return (BuffSlot)((BaseBuffSlotContainer)tab).FindSlot(id); }

        static StorageWindow OpenStorage()
        {
            WinHelper.ShowStorage();
            // The window is created by the show call and can be looked up after one step.
            EngineLoop.Step();
            return (StorageWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.StorageWindow);
        }

        [Fact]
        public void StorageWindowListsStoredItemsAndUsesThem()
        {
            // Seeds one item for each storage tab, with 2 Energetic so one is left after use.
            using (var env = LoggedIn(s => { Store(s, Buff, 1); Store(s, Energetic, 2); Store(s, Cheat, 1); }))
            {
                StorageWindow storage = OpenStorage();
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.StorageWindow));
                Assert.Equal(new[] { Buff }, Ids((BaseBuffSlotContainer)storage.tabs[0]));
                Assert.Equal(new[] { Energetic }, Ids((BaseBuffSlotContainer)storage.tabs[1]));
                Assert.Equal(new[] { Cheat }, Ids((BaseBuffSlotContainer)storage.tabs[2]));
                Assert.Equal("ET_TO_SHOP", storage.presenter.buttonLabel);

                // Scrolling to an item switches the active tab to the one holding it.
                storage.ScrollToItem(Energetic, null);
                Assert.Same(storage.tabs[1], storage.activeTab);
                SlotOf(storage.tabs[1], Energetic).OnUseClick();
                Settle();
                // Using one Energetic moves energy from 2 to 7 and leaves 1 stored, and the server
                // shows the same count.
                Assert.Equal(7, Player.energy);
                Assert.Equal(1, Player.GetStorageItemAmmoByItem(Item(Energetic)));
                Assert.Equal(1, env.Server.State.User["store"][Energetic.ToString()].GetValue<int>());
            }
        }

        [Fact]
        public void BuffInUseShowsItsTimeLeft()
        {
            using (var env = LoggedIn(s => Store(s, Buff, 1)))
            {
                // A BuffRunningUp notification is registered. The reminder asserted later carries
                // the item's label where this message has its placeholder.
                Singleton<FCNotificationManager>.instance.ParseParams(JSON.Parse("[{\"id\":\"7\",\"type\":\"BuffRunningUp\",\"title\":\"T\",\"message\":\"#Buff#\"}]"));
                var panel = Make<BuffPanelSceneLogic>("BuffPanel");
                panel.buffSlotPrefab = Make<BuffPanelSlot>("BuffPanelSlot").gameObject;
                // Init runs here, after the slot prefab is set.
                panel.Init();
                StorageWindow storage = OpenStorage();
                SlotOf(storage.tabs[0], Buff).OnUseClick();
                Settle();

                Assert.Equal(0, Player.GetStorageItemAmmoByItem(Item(Buff)));
                BuffPanelSlot slot = panel.buffsContainer.GetComponentInChildren<BuffPanelSlot>();
                // A panel slot is named by the id of the buff it shows.
                Assert.Equal(Buff.ToString(), slot.name);
                string shown = slot.timeLable.text;
                // Two hours remain, allowing for one tick already past.
                Assert.Matches(@"^(2:00:00|1:59:\d\d)$", shown);
                // The condition is never true, so this simply lets 3 of engine time pass.
                EngineLoop.RunUntil(() => false, 3f);
                Assert.NotEqual(shown, slot.timeLable.text);

                NotificationData reminder = new BuffNotification().GetPushNotifications().Single();
                Assert.Equal(Item(Buff).label, reminder.message);
                // The delay is 7200 minus 720, which is 6480, with 5 of slack below it for time
                // already elapsed, giving a range of 6475 to 6480.
                Assert.InRange(reminder.delayInSec, 7200 - 720 - 5, 7200 - 720);
            }
        }
    
        [Fact]
        public void EnergeticBoughtAndUsedRefillsEnergyWhichRegrowsWithTime()
        {
            using (var env = LoggedIn())
            {
                Assert.Equal(2, Player.energy);
                WinHelper.ShowBuyEnergyWindow(1);
                EngineLoop.Step();
                var window = (BuyEnergyWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.BuyEnergy);
                Assert.Equal(new[] { Energetic, 9102 }, Ids(window.GetEnergyTab()));
                int silver = Player.coin;
                SlotOf(window.GetEnergyTab(), Energetic).OnBuyClick();
                Settle();
                // Energetic costs 50 silver.
                Assert.Equal(silver - 50, Player.coin);
                SlotOf(window.GetEnergyTab(), Energetic).OnUseClick();
                Settle();
                Assert.Equal(7, Player.energy);
                // Using the item closes the buy window.
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.BuyEnergy));

                // The energy the user record carries grows by one every timeEnergy seconds.
                Assert.Equal(300, Settings.timeEnergy);
                int updates = 0;
                // The callback only counts calls and nothing asserts on the count.
                var energy = new UserEnergy(() => updates++);
                // The server's user record is passed as JSON text into SimpleJSON, since the two
                // libraries don't share types.
                energy.Parse(JSON.Parse(env.Server.State.User.ToJsonString()));
                // After 290 energy is still 7. Within 20 more it reaches 8, and the timer restarts
                // near 300.
                EngineLoop.RunUntil(() => energy.energy > 7, 290f);
                Assert.Equal(7, energy.energy);
                Assert.True(EngineLoop.RunUntil(() => energy.energy > 7, 20f));
                Assert.Equal(8, energy.energy);
                Assert.InRange(energy.timeToNextEnergy, 290f, 300f);
            }
        }

        [Fact]
        public void BankListsTheCardsFromServerAndStoreAndAPurchaseEndsUnpaid()
        {
            // The store catalog entry gives the gold_1 card its price and currency. The finally
            // clears it so later tests don't see it.
            Prime31.GoogleIAB.storeProducts["gold_1"] = new Prime31.GoogleSkuInfo { productId = "gold_1", price = "$0.99", currencyCode = "USD", priceAmountMicros = 990000 };
            try
            {
                using (var env = LoggedIn())
                {
                    var bank = SingletonBehaviour<Bank.BankBehavior>.instance;
                    Bank.BankCard card = Bank.BankCards.GetCard("gold_1");
                    // The card picks up the store's currency asynchronously, so the test waits up
                    // to 5f for it.
                    Assert.True(EngineLoop.RunUntil(() => card.currencyCode == "USD", 5f));
                    // The top panel's gold button opens the gold tab: its slots hold the gold cards, the last one stays free.
                    var tab = (BankTab)BuffShop("BuffShop/gold").tabsLogic.activeTab;
                    Assert.Equal(Bank.BankCardsCategory.ECategory.gold, tab.category);
                    var slots = tab.GetComponentsInChildren<Bank.View.BankSlot>(true);
                    // The gold category has two cards, so the third slot stays free.
                    Assert.Equal(new[] { false, false, true }, slots.Select(s => s.isFree));
                    var slot = slots[0];
                    Assert.Contains("0.99", card.realPrice);
                    Assert.Equal(card.realPrice, slot.priceLabel.text);
                    Assert.Equal("100", slot.valueLabel.text);

                    int failed = 0, paid = 0, gold = Player.gold;
                    bank.OnPurchaseFailed += () => failed++;
                    bank.OnPurchaseSuccess += () => paid++;
                    slot.OnBuyClick();
                    // No store purchase completes, so the bank raises its failure event.
                    Assert.True(EngineLoop.RunUntil(() => failed == 1, 5f));
                    EngineLoop.Step();
                    var result = (PurchaseResultWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.PurchaseResultWindow);
                    Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.PurchaseResultWindow));
                    Assert.False(result.success);
                    Assert.Null(result.boughtResources);
                    Assert.Equal(0, paid);
                    Assert.Equal(gold, Player.gold);
                    // No gold is granted and buyCoins is never sent.
                    Assert.False(Sent(env, "buyCoins"));

                    // A pack sold for real money goes the same way: nothing stored, nothing sent to the server.
                    Assert.False(new PackBuffTabPresenter().TryBuyPack(Item(RealPack)));
                    Assert.True(EngineLoop.RunUntil(() => failed == 2, 5f));
                    Assert.Equal(0, Player.GetStorageItemAmmoByItem(Item(GoldBuff)));
                    Assert.False(Sent(env, "itemBuyInApp") || Sent(env, "buyPackage"));
                }
            }
            finally { Prime31.GoogleIAB.storeProducts.Clear(); }
        }

        /// <summary>The top panel's silver button: the bank's silver tab, whose first slot holds silver_1 (1000 silver for 10 gold).</summary>
        static Bank.View.BankSlot SilverCardSlot()
        {
            // The "silver" shortcut opens the shop on the silver bank tab.
            var tab = (BankTab)BuffShop("BuffShop/silver").tabsLogic.activeTab;
            Assert.Equal(Bank.BankCardsCategory.ECategory.silver, tab.category);
            var slot = tab.GetComponentsInChildren<Bank.View.BankSlot>(true)[0];
            // The card's price is 10 gold.
            Assert.Equal("10", slot.priceLabel.text);
            return slot;
        }

        [Fact]
        public void ASilverCardIsBoughtForGold()
        {
            using (var env = LoggedIn())
            {
                SilverCardSlot().OnBuyClick();
                Settle();
                // The player starts with 1000 silver and 20 gold, so the card leaves 1000 + 1000 =
                // 2000 silver and 20 − 10 = 10 gold on both sides.
                Assert.Equal(2000, Player.coin);
                Assert.Equal(10, Player.gold);
                Assert.Equal(2000, env.Server.State.Silver);
                Assert.Equal(10, env.Server.State.Gold);
                // The exchange is not a store purchase, so buyCoins is not sent.
                Assert.False(Sent(env, "buyCoins"));
            }
        }

        [Fact]
        public void ASilverCardIsRefusedWithoutTheGoldByTheGameAndByTheServer()
        {
            // 5 gold is below the card's price of 10.
            using (var env = LoggedIn(s => s.Gold = 5))
            {
                var slot = SilverCardSlot();
                slot.OnBuyClick();
                EngineLoop.Step();
                var window = (NotEnoughMoney)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.NotEnoughMoney);
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NotEnoughMoney));
                // The game stops before sending anything and opens NotEnoughMoney with the
                // exchangeReal request waiting.
                Assert.Equal((int)RequestBehaviour.Requests.exchangeReal, window.buyRequest.index);
                Assert.False(Sent(env, "exchangeReal"));

                // The game still shows gold the server no longer has: the server refuses, nothing changes.
                env.Server.State.Gold = 20;
                Ask(RequestBehaviour.Requests.getCurrentUser);
                env.Server.State.Gold = 5;
                slot.OnBuyClick();
                Settle();
                Assert.True(Sent(env, "exchangeReal"));
                // The server refused, so silver stays at 1000 on both sides.
                Assert.Equal(1000, Player.coin);
                Assert.Equal(1000, env.Server.State.Silver);
                Assert.Equal(5, env.Server.State.Gold);
            }
        }

        [Fact]
        public void SpecialOfferShowsWithItsTimerAndLeadsToTheBank()
        {
            using (var env = LoggedIn())
            {
                // The window's prefab with its labels, as the game loads it by name.
                var prefab = Make<SpecialOfferWindow>("SpecialOfferWindow");
                prefab.gameObject.SetActive(false);
                // Registered under the path WinManager loads windows from, keyed by the window
                // type's name.
                Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.SpecialOfferWindow, prefab);
                var button = Make<SpecialOfferButton>("SpecialOfferButton");
                EngineLoop.Step();
                // The promo from the login is running, so the timer shows.
                Assert.True(button.timer.activeSelf);
                Assert.Matches(@"^(2:00:00|1:59:\d\d)$", button.timerLabel.text);
                string shown = button.timerLabel.text;
                // After 2.5 of engine time the label must have ticked.
                EngineLoop.RunUntil(() => false, 2.5f);
                Assert.NotEqual(shown, button.timerLabel.text);

                button.OpenSpecialOfferWindow();
                EngineLoop.Step();
                var window = (SpecialOfferWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.SpecialOfferWindow);
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.SpecialOfferWindow));
                // The offer carries both prices, 299 and 599.
                Assert.Equal(299, window.offer.realPrice);
                Assert.Equal(599, window.offer.fakePrice);
                Assert.Equal("Gold 50, Item ×3", window.goodsLabel.text);

                int failed = 0;
                SingletonBehaviour<Bank.BankBehavior>.instance.OnPurchaseFailed += () => failed++;
                window.OnBuyClick();
                // The real-money purchase fails, the window stays open, and itemBuyInApp is never
                // sent.
                Assert.True(EngineLoop.RunUntil(() => failed == 1, 5f));
                EngineLoop.Step();
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.SpecialOfferWindow));
                Assert.False(Sent(env, "itemBuyInApp"));
            }
        }

        [Fact]
        public void ShortMoneyIsCaughtByTheGameAndByTheServer()
        {
            using (var env = LoggedIn(s => s.Gold = 2))
            {
                // The actions are used without a view.
                var actions = new BuffActions(null);
                // With 2 gold the game refuses GoldBuff itself, opens NotEnoughMoney, and sends no
                // buffBuy.
                Assert.False(actions.BuyItem(Item(GoldBuff), null));
                EngineLoop.Step();
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NotEnoughMoney));
                Assert.False(Sent(env, "buffBuy"));

                // The game still shows money the server no longer has: the server refuses, nothing is stored.
                env.Server.State.Silver = 10;
                // The game still holds its own silver count, so it sends the request. The server,
                // now down to 10 silver, refuses it.
                Assert.True(actions.BuyItem(Item(Buff), null));
                Settle();
                Assert.Equal(0, Player.GetStorageItemAmmoByItem(Item(Buff)));
            }
        }

        [Fact]
        public void UsingIsRefusedWithoutStock()
        {
            using (var env = LoggedIn())
            {
                // With nothing stored, UseItem returns false and sends no useBuff.
                Assert.False(new BuffActions(null).UseItem(Item(Buff), null));
                Assert.False(Sent(env, "useBuff"));
            }
        }

        [Fact]
        public void SilverOfferIsPaidInSilverOnlyWhenThePlayerHasIt()
        {
            // Points the first promo at the offer_silver card.
            using (var env = LoggedIn(s => s.Data["promos"][0]["params"]["bankCard"] = "offer_silver"))
            {
                var offer = (ActionEventNS.SpecialOffer)Player.actionEvents.GetActionEvent(ActionEventNS.ActionEvent.E_Type.SpecialOffer);
                env.Server.State.Silver = 100;
                Ask(RequestBehaviour.Requests.getCurrentUser);
                bool? result = null;
                // With 100 silver the callback answers false right away, before any step.
                offer.BuySpecialOffer(Make<Transform>("at"), r => result = r);
                Assert.False(result);
                Assert.False(Sent(env, "buyPromo"));

                env.Server.State.Silver = 1000;
                Ask(RequestBehaviour.Requests.getCurrentUser);
                offer.BuySpecialOffer(Make<Transform>("at"), r => result = r);
                Settle();
                Assert.True(result);
                // With 1000 silver the offer goes through, costing 500 silver and storing 3 Buff.
                Assert.Equal(500, Player.coin);
                Assert.Equal(3, Player.GetStorageItemAmmoByItem(Item(Buff)));
            }
        }

        [Fact]
        public void EnergyRegrowthAfterALongPauseStopsAtMaximum()
        {
            using (var env = LoggedIn())
            {
                var energy = new UserEnergy(() => { });
                // Starts at 8 of 10, with the next unit due after 10.
                energy.Parse(JSON.Parse("{\"maxEnergy\":10,\"energy\":{\"energy\":8,\"nextAfter\":10}}"));
                EngineLoop.Step(0.5f);
                // A single step of five regrowth intervals, 1500 with timeEnergy at 300, would add
                // more than the 2 units missing, yet energy stops at the maximum of 10.
                EngineLoop.Step(Settings.timeEnergy * 5);
                EngineLoop.Step();
                Assert.Equal(10, energy.energy);
            }
        }
    }
}
