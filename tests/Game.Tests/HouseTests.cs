/*
 * Drives the house features through the game's own request path and the test GameServer. Each test
 * logs in with the start's four requests, builds a HouseScene from bare GameObjects and shows a
 * player's house. It then clicks views and windows and checks both the client's User singleton and
 * the server's JSON state. Send and Settle make every step synchronous: they step the engine until
 * all requests are answered, so any assertion after a Settle sees both sides updated. HouseScene
 * adds its components to an inactive root, registers the window prefabs and activates the root
 * before it Inits the rooms, panel, edit button and drops against one shared presenter.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using House;
using House.Shop;
using DropItems.House;
using UnityEngine;
using winSystem;
using Xunit;
using static Game.Tests.TestEnv;
using Rooms = PlayerRoom.E_RoomTypes;
using RoomSlots = PlayerRoom.E_RoomSlots;
using Req = RequestBehaviour.Requests;

namespace Game.Tests
{
    /// <summary>
    /// The house: rooms, house shop, crafting, drop items and a friend's house, through the
    /// real RequestBehaviour against the GameServer stand-in (seed: data/house.json). The house scene's
    /// objects are built as its prefabs would hold them and joined as HouseSceneLogic.Awake joins them.
    /// </summary>
    [Collection("Engine")]
    public class HouseTests : IDisposable
    {
        /// <summary>
        /// Built anew with every test instance that xUnit creates; createdPlayer becomes the server
        /// state's Created flag before the server starts.
        /// </summary>
        readonly TestEnv mEnv = new TestEnv(createdPlayer: true);

        public void Dispose()
        {
            // The singleton WinManager is restarted while the engine still exists, because
            // mEnv.Dispose resets the engine and stops the server right after.
            Singleton<WinManager>.instance.Restart();
            mEnv.Dispose();
        }

        static User user { get { return Singleton<User>.instance; } }
        static WinManager wm { get { return Singleton<WinManager>.instance; } }
        /// <summary>
        /// Read on every access rather than cached, so after a Settle it reflects the server's
        /// latest user object.
        /// </summary>
        JsonObject server { get { return mEnv.Server.State.User; } }

        /// <summary>The logged-in player's data, loaded as the start loads it.</summary>
        void Login()
        {
            // Singletons outlive a single test, so the windows and the craft list are cleared
            // before the login answers fill the player data again.
            wm.Restart();
            user.craft.Reset();
            // The anonymous player's network, as the start's hermit path sets it.
            if (Singleton<Social.SNManager>.instance.network == null)
                Singleton<Social.SNManager>.instance.InitNetwork(false);
            // Each Send settles before the next one goes out, so the shop, parameters and bots are
            // handled before getCurrentUser is sent.
            Send(Req.getShop);
            Send(Req.getParameters);
            Send(Req.getBots);
            Send(Req.getCurrentUser);
        }

        static void Send(Req req, params object[] par)
        {
            // The second argument is passed as null; any extra parameters pass straight through to
            // the request.
            SingletonBehaviour<RequestBehaviour>.instance.Send(req, null, par);
            // Blocks until every pending answer is handled, so callers can assert on the result
            // immediately.
            Settle();
        }

        static T Window<T>(BaseWindow.EType type) where T : BaseWindow
        {
            // Asserting first makes a failure name the missing window type instead of surfacing as
            // a null or cast error.
            Assert.True(wm.IsWindowOpened(type), type + " is not open");
            return (T)wm.GetWindow(type);
        }

        /// <summary>
        /// The node must be a JsonArray and each element must convert to int, otherwise the casts
        /// throw instead of returning false.
        /// </summary>
        static bool Has(JsonNode list, int id) { return ((JsonArray)list).Any(n => (int)n == id); }

        [Fact]
        public void LockedKitchenIsBoughtThroughItsUnlockWindowAndEntered()
        {
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);
            // An active visualPart marks a locked room: the hall starts open and the kitchen
            // starts locked.
            Assert.False(house.Preview(Rooms.Hall).visualPart.activeSelf);
            Assert.True(house.Preview(Rooms.Kitchen).visualPart.activeSelf);
            int gold = user.gold;

            house.Preview(Rooms.Kitchen).OnClick();
            var window = Window<RoomUnlockWindow>(BaseWindow.EType.RoomUnlockWindow);
            // Both labels come from the seed data: the kitchen costs 10 gold and needs level 5.
            Assert.Equal("10", window.priceLabel.text);
            Assert.Equal("5", window.levelLabel.text);
            window.OnBuyClick();
            Settle();

            Assert.True(user.playerData.playerHouse.IsUnlocked(Rooms.Kitchen));
            // Worked example: with 200 gold before the purchase, both the client and the server
            // must now hold 190.
            Assert.Equal(gold - 10, user.gold);
            Assert.Equal(gold - 10, mEnv.Server.State.Gold);
            Assert.Contains("Kitchen", server["rooms"].AsArray().Select(n => (string)n));
            // The new room plays its unlock animation once, then it is no longer new.
            Assert.False(user.newItemsInfo.IsNew(UserNewItemsInfo.E_Type.Room, (int)Rooms.Kitchen));
            // The animation's event starts the particles; the lock goes 1.2 s later.
            house.Preview(Rooms.Kitchen).SendMessage("ShowParticles");
            // Waits up to 2 s for the lock overlay to go, which leaves a margin over its 1.2 s
            // delay after the particles.
            Assert.True(EngineLoop.RunUntil(() => !house.Preview(Rooms.Kitchen).visualPart.activeSelf, 2f));

            // Once the room is unlocked, the same click enters it instead of reopening the unlock
            // window, and the server records the visit task.
            house.Preview(Rooms.Kitchen).OnClick();
            Settle();
            Assert.Equal("Kitchen", house.rooms.currentRoomName);
            Assert.Contains("taskHomeVisitKitchen", mEnv.Server.Game.Received);
        }

        [Fact]
        public void HouseShopListsWallsBuysPlacesAndSells()
        {
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);
            house.Preview(Rooms.Hall).OnClick();
            // Edit mode needs an entered room; the presenter then waits for a slot to be chosen.
            house.edit.OnButtonClick();
            Assert.Equal(HSPresenter.EState.ChoosingSlot, house.presenter.state);

            // The slot's edit button is reached by message, as its button would call it.
            house.Slot(Rooms.Hall, RoomSlots.WallHall).SendMessage("OnEditButtonClick");
            Assert.Equal(HSPresenter.EState.EditingSlot, house.presenter.state);
            Assert.True(house.panel.gameObject.activeSelf);
            // Sorted by name because the panel's own order is not what this checks.
            Assert.Equal(new[] { "wall_plain", "wall_silk", "wall_stripes" }, house.ShopSlots().Select(s => s.name).OrderBy(n => n));

            int silver = user.coin;
            house.ShopSlot("wall_stripes").OnBuyButtonClick();
            Settle();
            // The stripes wall costs 300 silver; buying it puts it in the appearance and moves the
            // previous wall into the inventory.
            Assert.Equal(silver - 300, user.coin);
            Assert.Equal(silver - 300, mEnv.Server.State.Silver);
            Assert.True(Has(server["appearance"], 5002) && Has(server["inventory"], 5001));
            Assert.Equal(5002, house.presenter.model.GetDisplayedFurnitureForSlot(RoomSlots.WallHall).id);

            // The plain wall, back in the inventory, is put on again; its slot's drawer tells when its one part is drawn.
            bool icons = false;
            // The sprite collections must finish loading, signalled by the callback, before a slot
            // can draw an item.
            CollectionManager.Init(() => icons = true);
            Assert.True(EngineLoop.RunUntil(() => icons, 10f));
            Furniture plain = Shop.Instance.GetHouseItemById(5001);
            ItemPartInfo[] parts = plain.resourse.parts;
            // A single part makes exactly one draw-finished event the expected count; the shared
            // shop item's parts are put back right after the click.
            plain.resourse.parts = new ItemPartInfo[] { new HouseItemPartInfo("0") { clip = "wall_plain_0" } };
            int drawn = 0;
            // Subscribed before the click, so the redraw it causes is counted.
            house.Slot(Rooms.Hall, RoomSlots.WallHall).drawer.OnDrawFinished += () => drawn++;
            house.ShopSlot("wall_plain").OnClick();
            Settle();
            plain.resourse.parts = parts;
            Assert.Equal(1, drawn);
            Assert.True(Has(server["appearance"], 5001) && Has(server["inventory"], 5002));
            Assert.True(house.ShopSlot("wall_plain").checkIcon.activeSelf);

            house.ShopSlot("wall_stripes").OnSellButtonClick();
            var sell = Window<HSSellWindow>(BaseWindow.EType.HSSellWindow);
            // Worked example: a wall bought for 300 sells for 150, so silver ends 150 below the
            // starting amount, on both sides.
            Assert.Equal("150", sell.priceLabel.text);
            sell.OnSellClick();
            Settle();
            Assert.Equal(silver - 150, user.coin);
            Assert.Equal(silver - 150, mEnv.Server.State.Silver);
            Assert.False(house.presenter.model.IsOwned(Shop.Instance.GetHouseItemById(5002)));
            Assert.False(Has(server["inventory"], 5002) || Has(server["appearance"], 5002));

            // The next slot of the hall lists its furniture; the sofa above the level is locked.
            house.panel.OnSwitchToNextSlot();
            house.panel.OnSwitchToNextSlot();
            Assert.Equal(RoomSlots.Window, house.presenter.choosedSlot);
            house.Slot(Rooms.Hall, RoomSlots.Sofa).SendMessage("OnEditButtonClick");
            Assert.Equal(new[] { "sofa_corner", "sofa_small" }, house.ShopSlots().Select(s => s.name).OrderBy(n => n));
            // Only the corner sofa is above the player's level, so only its slot shows the level
            // lock.
            Assert.True(house.ShopSlot("sofa_corner").levelLockContainer.activeSelf);
            Assert.False(house.ShopSlot("sofa_small").levelLockContainer.activeSelf);
        }

        [Fact]
        public void CraftStartsRunsIsSpedUpAndReceived()
        {
            // Seeds the server store with two of item 5101 and one of item 5102 before login, so
            // the client loads exactly these amounts.
            mEnv.Server.State.User["store"] = new JsonObject { ["5101"] = 2, ["5102"] = 1 };
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);
            CraftButtonView button = house.CraftButton(RoomSlots.CoffeMaker);
            Assert.True(button.idleState.activeSelf);

            button.OnClick();
            var window = Window<CraftWindow>(BaseWindow.EType.CraftWindow);
            Assert.True(window.startButton.activeSelf);
            window.OnStartClick();
            Settle();
            Assert.Equal(0, user.GetStorageItemAmmoById(5101));
            // Starting the craft uses both 5101 items, and the server drops the emptied key from
            // the store.
            Assert.Null(mEnv.Server.State.User["store"]["5101"]);
            CraftingObject craft = user.craft.GetCraft(5020);
            Assert.Equal(CraftingObject.FurnitureState.InProgress, craft.state);
            // The craft lasts 1800 s; the range allows for time that passes between the server's
            // start stamp and this read.
            Assert.InRange(craft.timeLeft, 1790f, 1800f);
            // Advancing the engine by 600 s must bring the time left down to about 1200 s, which
            // the button's timer shows as localized text.
            EngineLoop.Step(600f);
            Assert.InRange(craft.timeLeft, 1190f, 1200f);
            Assert.True(button.progressState.activeSelf);
            Assert.Equal(Singleton<FCLocalization>.instance.LocalizeTime(1200, true), button.timer.timerLabel.text);

            int gold = user.gold;
            button.OnClick();
            window = Window<CraftWindow>(BaseWindow.EType.CraftWindow);
            Assert.True(window.speedUpButton.activeSelf);
            window.OnSpeedUpClick();
            Settle();
            // 30 minutes left on the server, craftCoef 0.1 gold a minute.
            Assert.Equal(gold - 3, user.gold);
            Assert.Equal(CraftingObject.FurnitureState.Finished, user.craft.GetState(5020));
            // One more frame lets the button switch its view to the ready state.
            EngineLoop.Step();
            Assert.True(button.readyState.activeSelf);

            button.OnClick();
            Settle();
            // Receiving a finished craft puts one item 5103 into storage and returns the device to
            // idle.
            Assert.Equal(1, user.GetStorageItemAmmoById(5103));
            Assert.Equal(CraftingObject.FurnitureState.Idle, user.craft.GetState(5020));
            Assert.True(button.idleState.activeSelf);
        }

        [Fact]
        public void DropItemInTheHouseIsPickedUpCreditedAndShownFound()
        {
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);
            // The seed has drop 1 for this house, placed under the first spot.
            Assert.Equal(new[] { 1 }, house.drops.GetVisibleItems().Select(d => d.dropID));
            Assert.Equal(1, house.drops.spots[0].childCount);
            int beans = user.GetStorageItemAmmoById(5101);

            UIButton drop = house.drops.spots[0].GetChild(0).GetComponent<UIButton>();
            // Runs the drop button's onClick delegates as a tap would.
            EventDelegate.Execute(drop.onClick);
            // The found window opens on the tap itself, before the pickup request has been
            // answered.
            var found = Window<CraftRawFoundWindow>(BaseWindow.EType.CraftRawFound);
            Settle();

            Assert.Equal(beans + 1, user.GetStorageItemAmmoById(5101));
            Assert.Equal(beans + 1, (int)mEnv.Server.State.User["store"]["5101"]);
            Assert.Empty(house.drops.GetVisibleItems());
            Assert.Equal(0, house.drops.spots[0].childCount);
            // The server removes the picked-up drop from its list, so it cannot be collected
            // twice.
            Assert.DoesNotContain(mEnv.Server.State.Data["houseDrops"].AsArray(), d => (int)d["dropID"] == 1);
            // Closes the found window through its own button.
            found.OnCollectClick();
        }

        [Fact]
        public void FriendsHouseIsVisitedAndShowsTheFriendsRooms()
        {
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);
            Player bot = user.mainBotFriend;
            Assert.NotNull(bot);

            // The friends panel of the house scene: a tap on the friend's slot moves the house to the friend,
            // as HouseSceneLogic.ShowHouseForOwner does for a friend.
            var panel = new HousePanelController(id =>
            {
                // A null id means the player's own house, which is shown as the user's; any other
                // id is looked up among the friends.
                Player owner = id == null ? user.playerData : user.GetFriend(id);
                house.Show(owner, id == null);
            });
            // Fill gives the slot's empty object fields children of their own; the UIButton is
            // added afterwards for the click.
            FriendSlot slot = Fill(HouseScene.Child(house.root, "FriendSlot").AddComponent<FriendSlot>());
            slot.gameObject.AddComponent<UIButton>();
            slot.SetData(new FriendSlot.SData(bot, null));
            panel.AddSlot(slot);
            slot.SendMessage("OnClick");
            Settle();

            Assert.Contains("visitBot", mEnv.Server.Game.Received);
            Assert.False(house.presenter.IsUser());
            // The friend's kitchen shows no lock overlay, and its furniture and drops (5003, 5021,
            // drop 2) replace the player's own.
            Assert.False(house.Preview(Rooms.Kitchen).visualPart.activeSelf);
            Assert.Equal(5003, house.presenter.model.GetDisplayedFurnitureForSlot(RoomSlots.WallHall).id);
            Assert.Equal(5021, house.presenter.model.GetDisplayedFurnitureForSlot(RoomSlots.Microwave).id);
            Assert.Equal(new[] { 2 }, house.drops.GetVisibleItems().Select(d => d.dropID));

            // GoHome passes a null id, so the callback shows the player's own house as the user's
            // again.
            panel.GoHome();
            Assert.True(house.presenter.IsUser());
            Assert.True(house.Preview(Rooms.Kitchen).visualPart.activeSelf);
        }

        [Fact]
        public void ShortMoneySendsNoRoomPurchaseAndShortRawsStartNoCraft()
        {
            // 5 gold is less than the kitchen's price of 10.
            mEnv.Server.State.Gold = 5;
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);

            // The client refuses before sending anything: the not-enough-money window opens and
            // the server never sees buyRoom.
            Assert.False(user.playerData.playerHouse.BuyRoom(Rooms.Kitchen));
            Assert.True(wm.IsWindowOpened(BaseWindow.EType.NotEnoughMoney));
            Assert.DoesNotContain("buyRoom", mEnv.Server.Game.Received);
            Assert.False(user.playerData.playerHouse.IsUnlocked(Rooms.Kitchen));

            // One bean of the two the coffee maker needs: the server refuses and takes nothing.
            new CraftPresenter().StartCraft(Shop.Instance.GetHouseItemById(5020));
            Settle();
            // The refused start leaves the device idle and keeps the single 5101 item in the
            // store.
            Assert.Equal(CraftingObject.FurnitureState.Idle, user.craft.GetState(5020));
            Assert.Equal(1, user.GetStorageItemAmmoById(5101));
        }

        [Fact]
        public void FurnitureAboveTheLevelIsUnlockedForGoldAndDefaultWallStaysOn()
        {
            // A known gold amount makes the expected balance after the unlock simple: 100 minus
            // the unlock price.
            mEnv.Server.State.Gold = 100;
            Login();
            var house = new HouseScene();
            house.Show(user.playerData);
            house.Preview(Rooms.Hall).OnClick();
            house.edit.OnButtonClick();

            house.Slot(Rooms.Hall, RoomSlots.WallHall).SendMessage("OnEditButtonClick");
            HSSlot plain = house.ShopSlot("wall_plain");
            // The default wall offers no sell option, and choosing it keeps it in the appearance.
            Assert.False(plain.sellContainer.activeSelf);
            plain.OnClick();
            Settle();
            Assert.True(plain.checkIcon.activeSelf);
            Assert.True(Has(server["appearance"], 5001));

            house.Slot(Rooms.Hall, RoomSlots.Sofa).SendMessage("OnEditButtonClick");
            Furniture corner = Shop.Instance.GetHouseItemById(5005);
            // The price is taken from the item itself, so the test follows whatever the seed sets
            // for it.
            int price = corner.GetUnlockPrice();
            house.ShopSlot("sofa_corner").OnBuyButtonClick();
            var unlock = Window<UnlockHouseItemWindow>(BaseWindow.EType.UnlockHouseItemWindow);
            Assert.Equal(price.ToString(), unlock.priceLabel.text);
            unlock.OnBuyClick();
            Settle();
            Assert.Equal(100 - price, mEnv.Server.State.Gold);
            Assert.Equal(100 - price, user.gold);
            Assert.True(Has(server["appearance"], 5005));
            Assert.True(house.presenter.model.IsOwned(corner));
        }

        [Fact]
        public void ResourceCraftPaysMoneyAndAnUnfinishedCraftIsNotReceived()
        {
            Login();
            Furniture microwave = Shop.Instance.GetHouseItemById(5021);
            var crafts = new CraftPresenter();
            crafts.StartCraft(microwave);
            Settle();
            Assert.Equal(CraftingObject.FurnitureState.InProgress, user.craft.GetState(5021));

            // Receiving a craft that is still in progress changes nothing.
            crafts.Receive(microwave);
            Settle();
            Assert.Equal(CraftingObject.FurnitureState.InProgress, user.craft.GetState(5021));

            int silver = user.coin;
            crafts.SpeedUp(microwave);
            Settle();
            // After the speed-up, a click on the device collects the result, which pays 150 silver
            // instead of adding an item.
            crafts.OnDeviceClick(microwave);
            Settle();
            Assert.Equal(silver + 150, user.coin);
            Assert.Equal(silver + 150, mEnv.Server.State.Silver);
            Assert.Equal(CraftingObject.FurnitureState.Idle, user.craft.GetState(5021));
        }

        /// <summary>The house scene's objects, filled as its prefabs hold them.</summary>
        sealed class HouseScene
        {
            public GameObject root;
            public RoomsController rooms;
            public HSPanel panel;
            public HSEditButton edit;
            public DIHouseSceneController drops;
            public HSPresenter presenter { get { return rooms.presenter; } }

            public HouseScene()
            {
                root = new GameObject("HouseScene");
                root.SetActive(false);
                // The loading scene's SceneLoader, whose end of loading the rooms listen to (as the host creates it).
                if (UnityEngine.Object.FindObjectOfType<SceneLoader>() == null)
                    new GameObject("SceneLoader").AddComponent<SceneLoader>();
                rooms = Child(root, "Rooms").AddComponent<RoomsController>();
                GameObject cameraObject = Child(root, "HouseCamera");
                cameraObject.AddComponent<Camera>();
                rooms.houseCamera = cameraObject.AddComponent<HouseCamera>();
                rooms.houseCamera.mainViewBoundsCollider = Child(root, "MainView").AddComponent<BoxCollider>();
                rooms.houseHelpHint = Child(root, "HelpHint");
                rooms.slotEditButtonPrefab = Prefab("EditButton").AddComponent<UIButton>();
                rooms.craftButtonPrefab = Fill(Prefab("CraftButton").AddComponent<CraftButtonView>());
                rooms.craftButtonPrefab.gameObject.AddComponent<UIButton>();
                // Only the hall and the kitchen are built, with just the slots these tests use.
                rooms.rooms = new[]
                {
                    Pair(Rooms.Hall, RoomSlots.WallHall, RoomSlots.Sofa),
                    Pair(Rooms.Kitchen, RoomSlots.WallKitchen, RoomSlots.CoffeMaker, RoomSlots.Microwave)
                };
                panel = Fill(Child(root, "HSPanel").AddComponent<HSPanel>());
                panel.showHideTweener = panel.gameObject.AddComponent<TweenAlpha>();
                panel.slotPrefab = Fill(Prefab("HSSlot").AddComponent<HSSlot>());
                edit = Fill(Child(root, "HSEditButton").AddComponent<HSEditButton>());
                drops = Child(root, "Drops").AddComponent<DIHouseSceneController>();
                drops.spots = new[] { Child(root, "Spot1").transform, Child(root, "Spot2").transform };
                drops.dropPrefab = Prefab("Drop");
                drops.dropPrefab.AddComponent<UIButton>();
                // All fields are set at this point, so activation wakes the components with their
                // prefab-like references in place.
                root.SetActive(true);
                // Each window prefab must be registered before any code asks the WinManager to
                // open that window.
                Window<RoomUnlockWindow>(BaseWindow.EType.RoomUnlockWindow);
                Window<CraftWindow>(BaseWindow.EType.CraftWindow);
                Window<HSSellWindow>(BaseWindow.EType.HSSellWindow);
                Window<CraftRawFoundWindow>(BaseWindow.EType.CraftRawFound);
                Window<UnlockHouseItemWindow>(BaseWindow.EType.UnlockHouseItemWindow);
                Window<NotEnoughMoney>(BaseWindow.EType.NotEnoughMoney);

                // As HouseSceneLogic.Awake joins them.
                rooms.Init(new HSModelWithServer());
                panel.Init(rooms.presenter);
                edit.Init(rooms.presenter);
                drops.Init(Singleton<User>.instance.dropItemsData);
            }

            /// <summary>The owner's house, as HouseSceneLogic.ShowHouseForOwner shows it.</summary>
            public void Show(Player owner, bool isUser = true)
            {
                // Sets the rooms to the owner first, then shows the drops that belong to the
                // owner's systemId.
                rooms.SetPlayerData(owner, isUser);
                drops.OnFriendVisiting(owner.systemId);
            }

            /// <summary>The window's prefab, which the WinManager loads by its type's name.</summary>
            static void Window<T>(BaseWindow.EType type) where T : BaseWindow
            {
                // The key is the WinManager's resource path followed by the type's name, and the
                // filled, inactive object serves as the prefab.
                Resources.Add(WinManager.WINDOWS_RESOURCE_PATH + type, Fill(Prefab(type.ToString()).AddComponent<T>()));
            }

            RoomsController.RoomPair Pair(Rooms type, params RoomSlots[] slots)
            {
                var pair = new RoomsController.RoomPair();
                // Each room and each slot gets its own named child, and each slot gets its own
                // drawer and sprite prefab.
                pair.room = Child(rooms.gameObject, type + "Room").AddComponent<Room>();
                pair.room.roomType = type;
                pair.room.slots = slots.Select(s =>
                {
                    GameObject go = Child(pair.room.gameObject, s.ToString());
                    RoomSlot slot = go.AddComponent<RoomSlot>();
                    slot.roomSlotType = s;
                    var drawer = Child(go, "Drawer").AddComponent<House.DrawerSystem.HouseItemDrawer>();
                    // The parts' sprite is a prefab of its own, not a child that a redraw clears.
                    drawer.spritePrefab = Prefab("Part").AddComponent<tk2dSprite>();
                    slot.drawer = Fill(drawer);
                    return Fill(slot);
                }).ToArray();
                pair.preview = Fill(Child(rooms.gameObject, type + "Preview").AddComponent<RoomPreview>());
                // Gives the preview its own collider.
                pair.preview.colliderInstance = pair.preview.gameObject.AddComponent<BoxCollider>();
                return pair;
            }

            public RoomPreview Preview(Rooms type) { return rooms.GetRoomPairByType(type).preview; }

            public RoomSlot Slot(Rooms type, RoomSlots slot) { return rooms.GetRoomPairByType(type).room.GetRoomSlot(slot); }

            public CraftButtonView CraftButton(RoomSlots slot)
            {
                // Also searches inactive children, because a craft button can sit inside a hidden
                // state.
                CraftButtonView button = Slot(Rooms.Kitchen, slot).GetComponentInChildren<CraftButtonView>(true);
                Assert.NotNull(button);
                return button;
            }

            /// <summary>
            /// Only active slots count, so items the panel has hidden are left out.
            /// </summary>
            public HSSlot[] ShopSlots() { return panel.slotContainer.GetComponentsInChildren<HSSlot>(false); }

            /// <summary>
            /// Single fails the test when no slot, or more than one, has this name.
            /// </summary>
            public HSSlot ShopSlot(string name) { return ShopSlots().Single(s => s.name == name); }

            public static GameObject Child(GameObject parent, string name)
            {
                var go = new GameObject(name);
                // Passing false keeps the child's local position instead of preserving its world
                // position.
                go.transform.SetParent(parent.transform, false);
                return go;
            }

            static GameObject Prefab(string name)
            {
                var go = new GameObject(name);
                // Kept inactive, so the template's own components never wake as scene objects.
                go.SetActive(false);
                return go;
            }

        }
    }
}
