/*
 * Tests the cloth shop, basket, wardrobe, beauty shop and shop street end to end, checking both
 * the client's User and the server's player state. Each test optionally seeds the server state,
 * then LoggedIn logs in, downloads the catalogue and configs, and reaches the city. Open
 * subscribes OnShopScene to sceneLoaded, stores the wanted presenter type in sPresenter and
 * triggers the load; when the teleporter loads ClothShop or BeautyShop, the handler builds the
 * scene's objects and publishes the presenter through sShop. Tests then click slots, tap tabs and
 * call window methods, calling Settle after anything that sends a request so replies are parsed
 * before asserting. Dispose unhooks the handler, restarts the window manager and clears sShop, so
 * the static state does not reach the next test.
 */
using System;
using System.Linq;
using Slots;
using UnityEngine;
using UnityEngine.SceneManagement;
using winSystem;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Cloth shop, basket, wardrobe and beauty shop: a logged-in player (the real
    /// RequestBehaviour against the GameServer stand-in, data/shop.json), the shop configs downloaded
    /// as the bundles DataManager loads, and the shop scene built when the teleporter loads it, as the
    /// engine would. Items: 7001/7002 skirts (f), 7003 blouse, 7004 gold top, 7005 level-2 dress,
    /// 7101 trousers (m), 7201/7202 eyes (7201 worn), 7203 brows, 7204 free hair, 7211/7212 skin
    /// colours (7211 worn).
    /// </summary>
    [Collection("Engine")]
    public class ShopTests : IDisposable
    {
        /// <summary>
        /// The presenter type the next shop scene is built with. Open sets it before triggering the
        /// load, because the static sceneLoaded handler has no other way to learn it.
        /// </summary>
        static Type sPresenter;
        /// <summary>
        /// Set by OnShopScene only once the scene's objects are wired and active. Open resets it to
        /// null first and waits for it to be non-null, so a presenter from an earlier visit is
        /// never returned.
        /// </summary>
        static ShopPresenter sShop;

        public void Dispose()
        {
            // Covers tests whose last Open left the handler subscribed; removing a handler that is
            // not subscribed does nothing.
            SceneManager.sceneLoaded -= OnShopScene;
            // Restarting the window manager keeps a basket or money window from one test out of
            // the next.
            Singleton<WinManager>.instance.Restart();
            sShop = null;
        }

        static RequestBehaviour Requests { get { return SingletonBehaviour<RequestBehaviour>.instance; } }
        static User User { get { return Singleton<User>.instance; } }
        static Item Cloth(int id) { return Shop.Instance.GetClothById(id); }
        static Item Organ(int id) { return Shop.Instance.GetOrganById(id); }

        static void Send(RequestBehaviour.Requests req, params object[] par)
        {
            // The second argument is passed as null; Settle then makes each call return only after
            // its reply is parsed.
            Requests.Send(req, null, par);
            Settle();
        }

        /// <summary>Steps until every request sent is answered and parsed.</summary>
        static void Settle()
        {
            // Waits up to 10 seconds of engine time for the request loader to go idle, failing
            // with "no answer" otherwise. The extra Step gives handlers that react to the parsed
            // reply one more frame.
            Assert.True(EngineLoop.RunUntil(() => !Requests.GetRequestLoader().inProgress, 10f), "no answer");
            EngineLoop.Step();
        }

        /// <summary>A logged-in player with the catalogue and the shop configs, as the start leaves them.</summary>
        static TestEnv LoggedIn(Action<GameServer.PlayerState> seed = null)
        {
            // The seed callback runs on the server's player state before any request, so its
            // changes (gold, experience, worn items, catalogue prices) are what the login replies
            // report.
            var env = new TestEnv(createdPlayer: true);
            if (seed != null) seed(env.Server.State);
            Program.RegisterScenes();
            // Windows, teleporter history and the client user are reset before logging in, so no
            // state from an earlier test is carried into the replies.
            Singleton<WinManager>.instance.Restart();
            Singleton<SceneTeleporter>.instance.Clear();
            User.Reset();
            // The user is fetched first, then the catalogue with the version the client already
            // holds, then the parameters, each settled before the next is sent.
            Send(RequestBehaviour.Requests.getCurrentUser);
            Send(RequestBehaviour.Requests.getShop, Shop.Instance.version);
            Send(RequestBehaviour.Requests.getParameters);
            var data = new DataManager();
            // DataManager downloads its bundles from the server URL asynchronously; the wait below
            // needs both it and ShopXMLLoader to report they are done.
            data.Init(env.Server.State.GameServerUrl);
            Assert.True(EngineLoop.RunUntil(() => data.isInited && ShopXMLLoader.Instance.isLoaded, 10f), "configs not loaded");
            // The shops are entered from the city.
            Singleton<SceneTeleporter>.instance.GoByShortcut("City");
            // Reaching the city means the teleporter's current scene is City and loading has
            // finished, as InCity checks, within 20 seconds.
            Assert.True(EngineLoop.RunUntil(InCity, 20f), "city not loaded");
            return env;
        }

        /// <summary>
        /// Creates a named object holding a new component of type T. With a parent it is attached
        /// without keeping world position (false), so its local transform stays at defaults; with a
        /// null parent it stays at the scene root.
        /// </summary>
        static T Add<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>
        /// An inactive root used as a template, so components added to it and its children do not
        /// start until a copy or the object itself is activated.
        /// </summary>
        static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Goes to a shop by the game's shortcut; the loaded scene holds the presenter of type P.</summary>
        static P Open<P>(string shortcut) where P : ShopPresenter
        {
            // Goes by the named shortcut through the teleporter and waits for the built presenter
            // like any other Open.
            return Open<P>(() => Singleton<SceneTeleporter>.instance.GoByShortcut(shortcut));
        }

        /// <summary>Goes to a shop the way the given action leads there (a shortcut, a door); the loaded scene holds the presenter of type P.</summary>
        static P Open<P>(Action go) where P : ShopPresenter
        {
            sPresenter = typeof(P);
            sShop = null;
            // Removing before adding keeps exactly one subscription, even when an earlier Open
            // left the handler attached.
            SceneManager.sceneLoaded -= OnShopScene;
            SceneManager.sceneLoaded += OnShopScene;
            go();
            // Both conditions are needed: the presenter has been built and the teleporter has
            // finished loading. Otherwise the test fails with "shop not loaded" after 20 seconds.
            Assert.True(EngineLoop.RunUntil(() => sShop != null && !Singleton<SceneTeleporter>.instance.loadingInProgress, 20f), "shop not loaded");
            // Lets any requests the shop sends on entering be answered before the test acts on it.
            Settle();
            // The cast holds because OnShopScene added a component of exactly the type stored in
            // sPresenter, which Open set to P.
            return (P)sShop;
        }

        /// <summary>The shop scene's contents: tabs, slots, the character drawing and the scene's windows.</summary>
        static void OnShopScene(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            // Only the two shop scenes are built here; other scenes loaded while subscribed, such
            // as the city, pass through untouched.
            if (scene.name != "ClothShop" && scene.name != "BeautyShop") return;
            var root = new GameObject(scene.name);
            // The root stays inactive while every reference is wired, so no component starts with
            // a missing field.
            root.SetActive(false);
            var tabs = Add<ShopTabsLogic>(root, "Tabs");
            // The tab panel sits under an inactive template object and is handed to the tabs logic
            // as the template for its tab icons.
            var tabPanel = Add<TabPanel>(Prefab("TabPanel"), "Panel");
            tabPanel.scrollPanel = new GameObject("Scroll").transform;
            tabPanel.scrollPanel.SetParent(tabPanel.transform, false);
            tabPanel.cursorTweener = Add<TweenPosition>(tabPanel.gameObject, "Cursor");
            tabs.tabIconsObjectPrefab = tabPanel;
            tabs.emptyTabLabel = new GameObject("Empty");
            tabs.emptyTabLabel.transform.SetParent(root.transform, false);
            var icons = Add<UIGrid>(Prefab("TabIcons"), "Icons");
            var sign = Add<NewSign>(Prefab("NewSign"), "Sign");
            sign.ammoLabel = Add<UILabel>(sign.gameObject, "Count");
            // In the cloth shop the first four icons each get a new-item sign for one type, in
            // this array's order. FullClothes therefore sits on icon 2, the tab that
            // NewItemSignsClearOnceSeen opens.
            var signTypes = new[] { UserNewItemsInfo.E_Type.LbClothes, UserNewItemsInfo.E_Type.UbClothes, UserNewItemsInfo.E_Type.FullClothes, UserNewItemsInfo.E_Type.Shoes };
            // Seven tab icons are stacked 10 units apart downward. In the beauty shop none gets a
            // sign, and icons 4 to 6 never get one.
            for (int i = 0; i < 7; i++)
            {
                var tabIcon = Add<TabIcon>(icons.gameObject, "Icon" + i);
                tabIcon.transform.localPosition = new Vector3(0, -10 * i, 0);
                if (scene.name != "ClothShop" || i >= signTypes.Length) continue;
                var wrapper = Add<NewSignWrapper>(tabIcon.gameObject, "New");
                wrapper.signPrefab = sign;
                wrapper.itemTypes = new[] { signTypes[i] };
            }

            // The presenter is added by runtime type, so one builder serves ShopPresenter,
            // WardrobeShopPresenter and OrganShopPresenter.
            var presenter = (ShopPresenter)root.AddComponent(sPresenter);
            presenter.shopParams = new ShopPresenter.ShopParams { TabIconsPrefab = icons };
            presenter.tabsLogic = tabs;
            // Slots returns the slot controller and, through the out argument, writes the grid the
            // tests read into presenter.slotsGrid.
            presenter.slotsController = Slots<ShopSlotContainer>(root, "Slots", out presenter.slotsGrid);
            var icon = Add<ClothIcon>(Prefab("ClothIcon"), "Icon");
            icon.SpritePrefab = Add<tk2dSprite>(Prefab("Sprite"), "Sprite").gameObject;
            presenter.iconPrefab = icon;

            // The drawer is created inactive by Prefab, moved under the root and switched on, so
            // it starts when the root does.
            var drawer = Prefab("Drawer");
            drawer.transform.SetParent(root.transform, false);
            drawer.SetActive(true);
            // The drawing's slot sprite starts on the body collection's blank sprite.
            var slot = new GameObject("DrawerSlot");
            Program.BlankSprite(slot);
            // The blank-sprite slot is the template the drawer uses for its parts.
            presenter.botDrawer = drawer.AddComponent<botDrawerSystem.UserBotDrawer>();
            presenter.botDrawer.slotPrefab = slot;

            // The basket window is built inactive under the root and gets its own slot controller
            // and grid. Leave expects the window manager to open it when leaving with paid tried
            // items.
            var close = new GameObject("CloseWindow");
            close.SetActive(false);
            close.transform.SetParent(root.transform, false);
            var window = close.AddComponent<ShopCloseWindow>();
            window.slotsController = Slots<ShopCloseSlotContainer>(close, "CloseSlots", out window.slotsContainer);
            // The two tables, the silver and gold sections with their labels, and the bucket
            // object are the fields the basket's buy-all view writes to.
            // BasketBuysTriedItemsTogetherOrClearsThemAndTheShopIsLeft reads the silver label.
            window.buyAllTable = Add<UITable>(close, "BuyAll");
            window.bottomButtonsTable = Add<UITable>(close, "Bottom");
            window.buyAllSilverSection = new GameObject("Silver");
            window.buyAllGoldSection = new GameObject("Gold");
            window.buyAllSilverLabel = Add<UILabel>(close, "SilverLabel");
            window.buyAllGoldLabel = Add<UILabel>(close, "GoldLabel");
            window.bucketButton = new GameObject("Bucket");
            presenter.closeWindow = window;
            presenter.buttonsBehavier = Add<ShopButtonsBehavier>(root, "Buttons");

            // Only the beauty shop's presenter gets a skin-colour view; for other presenters the
            // cast gives null and this part is skipped.
            var organs = presenter as OrganShopPresenter;
            if (organs != null)
            {
                var view = Add<SkinColorView>(root, "SkinColors");
                view.skinColorSlotPrefab = Add<SkinColorSlot>(Prefab("SkinSlot"), "Slot");
                view.backSprite = Add<UISprite>(view.gameObject, "Back");
                view.backTween = view.backSprite.gameObject.AddComponent<TweenHeight>();
                view.skinColorSelect = Add<SkinColorSelect>(view.gameObject, "Select");
                // The view's back sprite carries a height tween and the select marker a position
                // tween; each is added on the object it moves.
                view.skinColorSelect.positionTweener = view.skinColorSelect.gameObject.AddComponent<TweenPosition>();
                view.slotsContainer = Add<UIGrid>(view.gameObject, "Grid");
                organs.skinColorView = view;
            }
            // Activating the root last starts every component with its references in place. sShop
            // is set only after that, and it is what Open waits for.
            root.SetActive(true);
            sShop = presenter;
        }

        /// <summary>
        /// Builds a slot container of type C showing 3 rows of 3, whose content template carries a
        /// lock, with a scroll panel and a content bank. A separate OneGridSlotsContainer sibling
        /// is returned through grid, and Shown reads the displayed slots from that sibling's
        /// UIGrid.
        /// </summary>
        static C Slots<C>(GameObject parent, string name, out SlotsContainer grid) where C : SlotContainer
        {
            var slots = Add<C>(parent, name);
            slots.slotPrefab = Add<UIWidget>(Prefab("SlotPrefab"), "Slot").gameObject.AddComponent<BaseNGUISlot>();
            var content = Add<ShopSlotContent>(Prefab("ContentPrefab"), "Content");
            content.slotLock = TestEnv.Fill(Add<ShopSlotLock>(content.gameObject, "Lock"));
            slots.slotContentPrefab = content;
            slots.visibleRowsCount = 3;
            slots.slotsInRow = 3;
            slots.contentBank = new GameObject("Bank");
            slots.mPanel = Add<UIPanel>(slots.gameObject, "Panel");
            slots.mScroll = slots.mPanel.gameObject.AddComponent<UIScrollView>();
            slots.ScrollView = slots.mScroll;
            var one = Add<OneGridSlotsContainer>(parent, name + "Grid");
            one.grid = one.gameObject.AddComponent<UIGrid>();
            grid = one;
            return slots;
        }

        static bool InCity()
        {
            // True only when City is the current scene and no load is still running, so a test
            // doesn't act on a half-loaded scene.
            return Singleton<SceneTeleporter>.instance.IsCurrentScene("City") && !Singleton<SceneTeleporter>.instance.loadingInProgress;
        }

        /// <summary>The back press with tried items to pay for: the shop stays and its basket opens.</summary>
        static ShopCloseWindow Leave(ShopPresenter shop)
        {
            // Starts the back press. With paid tried items the scene must not be popped; one step
            // later the basket window must be open. FreeTriedItemsAreKeptOnLeavingWithoutTheBasket
            // shows the opposite case.
            shop.buttonsBehavier.WillPopCurrensScene();
            Assert.False(shop.buttonsBehavier.ShouldPopCurrentScene());
            EngineLoop.Step();
            Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.ClothShopCloseWindow));
            return shop.closeWindow;
        }

        /// <summary>A tap on a tab icon.</summary>
        static void Tab(ShopPresenter shop, int index)
        {
            var panel = shop.tabsLogic.GetComponentInChildren<TabPanel>();
            // The icon is clicked through SendMessage("OnClick"). The tab counts as open once the
            // panel's cursor tween has stopped, within 2 seconds.
            panel.GetIcon(index).SendMessage("OnClick");
            Assert.True(EngineLoop.RunUntil(() => !panel.cursorTweener.enabled, 2f), "tab not opened");
        }

        /// <summary>The slots the open tab shows.</summary>
        static ShopSlotContent[] Shown(SlotsContainer grid)
        {
            // Includes inactive children, so slots hidden by the grid are listed too.
            return ((OneGridSlotsContainer)grid).grid.GetComponentsInChildren<ShopSlotContent>(true);
        }

        static ShopSlotContent SlotOf(ShopPresenter shop, int id)
        {
            // Slots without an item, like the way back to the shop, are skipped. First throws when
            // no listed slot holds the id.
            return Shown(shop.slotsGrid).First(s => s.GetItem() != null && s.GetItem().id == id);
        }

        /// <summary>The character drawing shows an item when the sprite of each of its parts is on.</summary>
        static bool Drawn(ShopPresenter shop, Item item)
        {
            var sprites = shop.botDrawer.GetSpritesForItem(item);
            // Needs at least one sprite, each present and itself active. activeSelf ignores
            // whether a parent is active.
            return sprites.Length > 0 && sprites.All(s => s != null && s.gameObject.activeSelf);
        }

        static int[] Ids(GameServer.PlayerState state, string key)
        {
            // Reads a JSON array from the server's user record and converts each node to an int.
            return ((System.Text.Json.Nodes.JsonArray)state.User[key]).Select(n => (int)n).ToArray();
        }

        [Fact]
        public void ClothShopListsTriesDrawsAndBuys()
        {
            using (var env = LoggedIn())
            {
                var shop = Open<ShopPresenter>("shop/bottom");
                // The female player's skirts; the men's trousers are not listed.
                Assert.Equal(new[] { 7001, 7002 }, Shown(shop.slotsGrid).Select(s => s.GetItem().id).OrderBy(i => i));
                // The level-2 dress waits for its level.
                Assert.DoesNotContain(shop.tabsContent.GetTabContent(2), i => i.id == 7005);

                // A slot click tries the skirt on: it is displayed, drawn and counted in the tried
                // cost of 100 silver, but nothing is paid yet.
                shop.OnSlotClick(SlotOf(shop, 7001));
                Settle();
                Assert.True(shop.IsDisplayed(Cloth(7001)));
                Assert.True(Drawn(shop, Cloth(7001)));
                Assert.Equal(100, User.tryedItems.tryedCostSilver);
                // The skirt's style bonus shows as what trying it adds.
                Assert.Equal(new[] { 0, 0, 2 }, User.tryedItems.tryedSkills);

                // The slot's button buys it: 1000 silver minus the 100 price leaves 900 on both
                // client and server, and the skirt becomes worn.
                shop.OnSlotButtonClick(SlotOf(shop, 7001));
                Settle();
                Assert.Equal(900, User.coin);
                Assert.Equal(900, env.Server.State.Silver);
                Assert.Contains(7001, User.playerData.equipedItemsIds);
                Assert.True(shop.IsEquped(Cloth(7001)));
                Assert.True(Drawn(shop, Cloth(7001)));
            }
        }

        [Fact]
        public void ClothShopWithoutEnoughMoneyOpensNotEnoughMoney()
        {
            using (var env = LoggedIn(s => s.Gold = 2))
            {
                var shop = Open<ShopPresenter>("shop/top");
                // The gold top's slot button is pressed while the seeded state leaves the player 2
                // gold.
                shop.OnSlotButtonClick(SlotOf(shop, 7004));
                Settle();
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NotEnoughMoney));
                var window = (NotEnoughMoney)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.NotEnoughMoney);
                // The money window keeps the refused itemBuy request, while the server has
                // received none and the top stays unowned.
                Assert.Equal((int)RequestBehaviour.Requests.itemBuy, window.buyRequest.index);
                Assert.False(shop.IsOwn(Cloth(7004)));
                Assert.DoesNotContain("itemBuy", env.Server.Game.Received);
            }
        }

        [Fact]
        public void BasketBuysTriedItemsTogetherOrClearsThemAndTheShopIsLeft()
        {
            using (var env = LoggedIn())
            {
                var shop = Open<ShopPresenter>("shop/bottom");
                shop.OnSlotClick(SlotOf(shop, 7002));
                Tab(shop, 1);
                shop.OnSlotClick(SlotOf(shop, 7003));
                Settle();
                // 150 for skirt 7002 plus 120 for blouse 7003; the tried list spans tabs, so the
                // blouse on tab 1 adds to the skirt on tab 0.
                Assert.Equal(270, User.tryedItems.tryedCostSilver);
                var window = Leave(shop);
                // The basket lists both tried items and shows their total of 270 in silver.
                Assert.Equal(2, Shown(window.slotsContainer).Length);
                Assert.Equal("270", window.buyAllSilverLabel.text);
                // Buying all pays 270 and leaves for the city: 1000 minus 270 gives 730 on both
                // sides, and both items are worn.
                window.BuyAll();
                Assert.True(EngineLoop.RunUntil(InCity, 20f), "not back in the city");
                Settle();
                Assert.Equal(730, env.Server.State.Silver);
                Assert.Equal(730, User.coin);
                Assert.Contains(7002, User.playerData.equipedItemsIds);
                Assert.Contains(7003, User.playerData.equipedItemsIds);

                // Tried again and not bought: the tried items are cleared.
                shop = Open<ShopPresenter>("shop/bottom");
                shop.OnSlotClick(SlotOf(shop, 7001));
                Settle();
                // Leaving without paying: the tried skirt is dropped on client and server, is not
                // worn, and silver stays at 730.
                Leave(shop).DontBuy();
                Assert.True(EngineLoop.RunUntil(InCity, 20f), "not back in the city");
                Settle();
                Assert.Empty(User.tryedItems.tryedItemsIds);
                Assert.Empty((System.Text.Json.Nodes.JsonArray)env.Server.State.Data["triedItems"]);
                Assert.DoesNotContain(7001, Ids(env.Server.State, "appearance"));
                Assert.Equal(730, env.Server.State.Silver);
            }
        }

        [Fact]
        public void WardrobePutsOnTakesOffAndSells()
        {
            // The seeded player wears skirt 7001 and has blouse 7003 in the inventory, so the
            // wardrobe has one item on each of two tabs.
            using (var env = LoggedIn(s => { s.User["appearance"].AsArray().Add(7001); s.User["inventory"] = new System.Text.Json.Nodes.JsonArray(7003); }))
            {
                var shop = Open<WardrobeShopPresenter>("shop/wardrobe");
                // The wardrobe opens in the TryOn state, and the worn skirt is drawn from the
                // start.
                Assert.Equal(ShopPresenter.EState.TryOn, shop.GetState());
                var skirt = Cloth(7001);
                // Only owned clothes are listed, with the way to the shop.
                Assert.Equal(new[] { "", "toShopButton" }, Shown(shop.slotsGrid).Select(c => ((ShopSlotData)c.GetData()).tag));
                Assert.Equal(7001, Shown(shop.slotsGrid)[0].GetItem().id);
                Assert.True(Drawn(shop, skirt));
                // Clicking a worn item in the wardrobe takes it off: the server's appearance loses
                // it, the client's inventory holds it, and it is no longer drawn.
                shop.OnSlotClick(SlotOf(shop, 7001));
                Settle();
                Assert.DoesNotContain(7001, Ids(env.Server.State, "appearance"));
                Assert.Contains(7001, User.playerData.inventoryItemsIds);
                Assert.False(Drawn(shop, skirt));

                Tab(shop, 1);
                // Clicking an owned item that is not worn puts it on, and it is drawn.
                shop.OnSlotClick(SlotOf(shop, 7003));
                Settle();
                Assert.Contains(7003, User.playerData.equipedItemsIds);
                Assert.True(Drawn(shop, Cloth(7003)));

                // In sell mode the slot button opens the sell window instead. Its offer of 60
                // silver is paid on OnSellClick: 1000 plus 60 gives 1060, and the blouse is no
                // longer owned.
                shop.ToggleSellMode(true);
                shop.OnSlotButtonClick(SlotOf(shop, 7003));
                var sell = Singleton<WinManager>.instance.GetActiveWindow();
                Assert.Equal(BaseWindow.EType.SellItemWindow, sell.windowType);
                Assert.Equal(60, ((SellItemWindowInfo)sell.GetInfo()).moneyAmmount);
                sell.SendMessage("OnSellClick");
                Settle();
                Assert.False(shop.IsOwn(Cloth(7003)));
                Assert.Equal(1060, env.Server.State.Silver);
                Assert.Equal(1060, User.coin);
            }
        }

        [Fact]
        public void BeautyShopChangesOrgansAndSkinAndBuysThem()
        {
            using (var env = LoggedIn())
            {
                // The "appearance" shortcut leads to the beauty shop, in the OrganShop state; its
                // skin tab holds both skin colours.
                var shop = Open<OrganShopPresenter>("appearance");
                Assert.Equal(ShopPresenter.EState.OrganShop, shop.GetState());
                Assert.Equal(new[] { 7211, 7212 }, shop.GetSkinTabContent().Select(i => i.id).OrderBy(i => i));
                Tab(shop, 1);
                // Tab 1 lists only the brows; tab 0, opened next, holds the eyes.
                Assert.Equal(7203, Shown(shop.slotsGrid).Single().GetItem().id);
                Tab(shop, 0);
                // The head sprite is found by name among all the drawer's sprites, inactive ones
                // included, and its colour is kept for comparing after the skin change.
                var head = shop.botDrawer.GetComponentsInChildren<tk2dSprite>(true).First(x => x.name.Contains("ES_part_head"));
                var skinBefore = head.color;
                // Trying eyes 7202 replaces the worn 7201, and a click on the 7212 skin slot tries
                // that colour too.
                shop.OnSlotClick(SlotOf(shop, 7202));
                var skin = shop.skinColorView.slotsContainer.GetComponentsInChildren<SkinColorSlot>(true).First(s => s.GetItem().id == 7212);
                skin.OnSlotClick();
                Settle();
                Assert.True(shop.IsDisplayed(Organ(7202)));
                Assert.False(shop.IsDisplayed(Organ(7201)));
                Assert.True(shop.IsDisplayed(Organ(7212)));
                Assert.True(Drawn(shop, Organ(7202)));
                // The chosen skin tints the body.
                Assert.NotEqual(skinBefore, head.color);
                // Eyes and skin tried together cost 110 silver. After the basket buys both, 1000
                // minus 110 leaves 890.
                Assert.Equal(110, User.tryedItems.tryedCostSilver);

                // Leaving with them, the basket buys both.
                var window = Leave(shop);
                Assert.Equal(2, Shown(window.slotsContainer).Length);
                window.BuyAll();
                Assert.True(EngineLoop.RunUntil(InCity, 20f), "not back in the city");
                Settle();
                // Only ids above 7200 are compared, which keeps just the beauty items of the
                // appearance list.
                Assert.Equal(new[] { 7202, 7212 }, Ids(env.Server.State, "appearance").Where(i => i > 7200).OrderBy(i => i));
                Assert.Equal(890, User.coin);
            }
        }

        [Fact]
        public void NewItemSignsClearOnceSeen()
        {
            // Experience enough for level 2: the user's reply announces the level with its new items.
            using (var env = LoggedIn(s => s.User["exp"] = 100))
            {
                // A second getCurrentUser picks up the seeded 100 experience. Its reply raises the
                // level to 2 and marks dress 7005 as new among full clothes.
                Send(RequestBehaviour.Requests.getCurrentUser);
                Assert.Equal(2, User.playerData.level);
                var news = User.newItemsInfo;
                Assert.True(news.IsNew(UserNewItemsInfo.E_Type.FullClothes, 7005));
                var shop = Open<ShopPresenter>("shop/bottom");
                // The dresses' tab shows a sign with one new item until the tab is opened.
                var sign = shop.tabsLogic.GetComponentsInChildren<NewSignWrapper>(true).Single(w => w.itemTypes[0] == UserNewItemsInfo.E_Type.FullClothes);
                Assert.True(sign.gameObject.activeSelf);
                // The label counts one new full-clothes item, the dress.
                Assert.Equal("1", sign.GetComponentInChildren<NewSign>().ammoLabel.text);
                // Opening tab 2 lists the dress, marks it as seen and hides the sign.
                Tab(shop, 2);
                Assert.Contains(Shown(shop.slotsGrid), s => s.GetItem() != null && s.GetItem().id == 7005);
                Assert.False(news.IsNew(UserNewItemsInfo.E_Type.FullClothes, 7005));
                Assert.False(sign.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ABuyTheServerRefusesIsUndoneInTheShop()
        {
            using (var env = LoggedIn())
            {
                var shop = Open<ShopPresenter>("shop/bottom");
                // The server's money is short of what the client last heard.
                env.Server.State.Silver = 50;
                shop.OnSlotButtonClick(SlotOf(shop, 7001));
                // Ownership is set at once, before any reply arrives.
                Assert.True(shop.IsOwn(Cloth(7001)));
                Settle();
                // Once the server's refusal is parsed, the skirt is neither owned nor displayed
                // any more.
                Assert.False(shop.IsOwn(Cloth(7001)));
                Assert.False(shop.IsDisplayed(Cloth(7001)));
            }
        }

        [Fact]
        public void TriedItemsComeBackWithTheUser()
        {
            using (var env = LoggedIn())
            {
                // The try is stored on the server, so after User.Reset a fresh getCurrentUser
                // brings back skirt 7002 and its 150 silver cost.
                Send(RequestBehaviour.Requests.itemTry, 7002);
                User.Reset();
                Send(RequestBehaviour.Requests.getCurrentUser);
                Assert.Contains(7002, User.GetTryedClothes().Select(i => i.id));
                Assert.Equal(150, User.tryedItems.tryedCostSilver);
                // Untrying removes it again, and the tried cost drops back to 0.
                Send(RequestBehaviour.Requests.itemUnTry, 7002);
                Assert.Empty(User.tryedItems.tryedItemsIds);
                Assert.Equal(0, User.tryedItems.tryedCostSilver);
            }
        }

        [Fact]
        public void AnItemAboveThePlayersLevelIsBoughtForItsGoldUnlockPrice()
        {
            // The player wears a skirt, which a dress replaces.
            using (var env = LoggedIn(s => s.User["appearance"].AsArray().Add(7001)))
            {
                var shop = Open<ShopPresenter>("shop/dress_or_costume");
                var dress = Cloth(7005);
                Assert.False(dress.isUnlocked);
                // The dress is still locked at level 1, so this buys it through the unlock price;
                // the first argument is null.
                shop.UnlockItem(null, dress);
                Settle();
                // 400 silver at level 1 and 100 silver a gold: 4 gold, no silver.
                Assert.Equal(16, env.Server.State.Gold);
                Assert.Equal(1000, env.Server.State.Silver);
                // The dress is worn, and the skirt it replaces goes to the inventory and is no
                // longer worn.
                Assert.Contains(7005, User.playerData.equipedItemsIds);
                Assert.Contains(7001, User.playerData.inventoryItemsIds);
                Assert.False(shop.IsEquped(Cloth(7001)));
            }
        }

        [Fact]
        public void ABeautyShopItemAboveTheLevelIsBoughtForGoldOrWaitsForItsLevel()
        {
            // Green eyes of level 8 for 5 gold, brows of level 8 for silver.
            using (var env = LoggedIn(s =>
            {
                // Edits the catalogue the server sends: eyes 7202 get a gold price of 5 and no
                // silver price, and both items need level 8.
                var items = s.Data["shop"]["items"].AsArray();
                var eyes = items.First(i => (int)i["id"] == 7202);
                eyes["priceIngame"] = 0;
                eyes["priceReal"] = 5;
                eyes["minLevel"] = 8;
                items.First(i => (int)i["id"] == 7203)["minLevel"] = 8;
            }))
            {
                var shop = Open<OrganShopPresenter>("appearance");
                // The gold-priced eyes show no level label, and buying them opens no closed-shop
                // window; 20 gold minus 5 leaves 15.
                Assert.False(SlotOf(shop, 7202).slotLock.lockLabel.gameObject.activeSelf);
                shop.OnSlotButtonClick(SlotOf(shop, 7202));
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.BuyClosedShopWindow));
                Settle();
                Assert.Equal(15, env.Server.State.Gold);
                Assert.Contains(7202, User.playerData.equipedItemsIds);

                // The brows show the level lock, without a shop's icon.
                Tab(shop, 1);
                // The silver-priced brows above the level show the level lock but not the shop
                // icon.
                var brows = SlotOf(shop, 7203).slotLock;
                Assert.True(brows.lockLabel.gameObject.activeSelf);
                Assert.False(brows.lockShopIcon.gameObject.activeSelf);
            }
        }

        /// <summary>The shop street: a door for each shop, whose button sends its index to the scene's logic.</summary>
        static void OnShopStreet(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "ChooseShop") return;
            var street = new GameObject("ChooseShop");
            street.tag = "GameController";
            var logic = street.AddComponent<ChooseShopSceneLogic>();
            // Select's index is a fresh parameter for each door, so each click closure calls
            // OnDoorClick with its own door's index.
            logic.Doors = Settings.shopsOpenLevels.Select((level, i) =>
            {
                var button = Add<UIButton>(street, "Door" + i);
                button.onClick.Add(new EventDelegate(() => logic.OnDoorClick(i)));
                return new ChooseShopSceneLogic.Door { dragCameraObj = button.transform, doorCollider = button.gameObject.AddComponent<BoxCollider>(), unlockLevel = level };
            }).ToArray();
        }

        [Fact]
        public void TheShopStreetsClosedDoorOffersItsShopWhichOnceBoughtLeadsInWithItsItems()
        {
            using (var env = LoggedIn(s => s.Gold = 5))
            {
                // Registers the closed-shop window's template under the window manager's resource
                // path, so that window can be opened in this test.
                Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + BaseWindow.EType.BuyClosedShopWindow, TestEnv.Fill(Prefab("BuyClosedShop").AddComponent<BuyClosedShopWindow>()));
                SceneManager.sceneLoaded += OnShopStreet;
                // The street builder stays subscribed only during this load; finally unhooks it
                // even when the wait fails.
                try
                {
                    Singleton<SceneTeleporter>.instance.GoByShortcut("ChooseShop");
                    Assert.True(EngineLoop.RunUntil(() => Singleton<SceneTeleporter>.instance.IsCurrentScene("ChooseShop") && !Singleton<SceneTeleporter>.instance.loadingInProgress, 20f));
                }
                finally { SceneManager.sceneLoaded -= OnShopStreet; }
                // Level 1: the second shop opens at level 2, or for 10 gold.
                var door = UnityEngine.Object.FindObjectOfType<ChooseShopSceneLogic>().Doors[1].doorCollider.gameObject;
                // At level 1 the second door is closed, so the click offers its shop for 10 gold,
                // with a picture fetched from the URL.
                door.SendMessage("OnClick");
                var window = (BuyClosedShopWindow)Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.BuyClosedShopWindow);
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.BuyClosedShopWindow));
                Assert.Equal("10", window.priceLabel.text);
                Assert.EndsWith("/shops/2_f.png", ((BuyClosedShopWindowInfo)window.GetInfo()).imgUrl);
                // The window's picture is loaded from imgUrl; the test waits up to 5 seconds for a
                // texture.
                Assert.True(EngineLoop.RunUntil(() => window.image.mainTexture != null, 5f), "no picture");

                // 5 gold of 10: the not-enough-money window, and nothing is sent.
                window.OnBuyClick();
                Assert.True(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NotEnoughMoney));
                Assert.DoesNotContain("buyShop", env.Server.Game.Received);

                // Server gold is raised to 25 and fetched again so the client knows it. The second
                // buy is sent, and 25 minus 10 leaves 15.
                env.Server.State.Gold = 25;
                Send(RequestBehaviour.Requests.getCurrentUser);
                window.OnBuyClick();
                Settle();
                Assert.Equal(15, env.Server.State.Gold);
                Assert.True(EngineLoop.RunUntil(() => !Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.BuyClosedShopWindow), 2f));
                // Clears any windows still open before the door is used again.
                Singleton<WinManager>.instance.Restart();

                // The door leads into the cloth shop, which lists the bought shop's level-2 dress.
                var shop = Open<ShopPresenter>(() => door.SendMessage("OnClick"));
                Tab(shop, 2);
                Assert.Contains(Shown(shop.slotsGrid), c => c.GetItem() != null && c.GetItem().id == 7005);
            }
        }

        [Fact]
        public void FreeTriedItemsAreKeptOnLeavingWithoutTheBasket()
        {
            using (var env = LoggedIn())
            {
                // Tab 3 of the beauty shop holds the free hair, tried by a click.
                var shop = Open<OrganShopPresenter>("appearance");
                Tab(shop, 3);
                shop.OnSlotClick(SlotOf(shop, 7204));
                Settle();
                shop.buttonsBehavier.WillPopCurrensScene();
                // With only a free item tried, the back press pops the scene at once and no basket
                // opens. The hair stays in the server's appearance and silver remains 1000.
                Assert.True(shop.buttonsBehavier.ShouldPopCurrentScene());
                Settle();
                Assert.False(Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.ClothShopCloseWindow));
                Assert.Contains(7204, Ids(env.Server.State, "appearance"));
                Assert.Equal(1000, env.Server.State.Silver);
            }
        }
    }
}
