// Stand-in for the game server's house requests: rooms, house shop (the generic item buy/use/drop/sell),
// crafting on house devices, drop items lying in houses, and visits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        private int Level { get { return Int(State.User, "level"); } }

        private float Param(string key, float otherwise)
        {
            float v;
            return float.TryParse(Str(State.Data["parameters"], key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : otherwise;
        }

        private JsonArray UserList(string key)
        {
            if (!(State.User[key] is JsonArray)) State.User[key] = new JsonArray();
            return (JsonArray)State.User[key];
        }

        private static bool Contains(JsonArray list, string id) { return list.Any(n => n != null && n.ToString() == id); }

        private static void Remove(JsonArray list, string id)
        {
            var found = list.FirstOrDefault(n => n != null && n.ToString() == id);
            if (found != null) list.Remove(found);
        }

        private bool IsDefault(string id) { return Contains(Data("parameters")["itemsDefault"] as JsonArray ?? new JsonArray(), id); }

        // Prices as the client's Item computes them: silver scales with the level when priceRelatedTo is "level";
        // an item above the player's level (and not sold for gold) is bought for its gold unlock price.
        private int SilverPrice(JsonObject item) { return Int(item, "priceIngame") * (Str(item, "priceRelatedTo") == "level" ? Level : 1); }

        private bool IsUnlocked(JsonObject item)
        {
            int level = Int(item, "minLevel");
            return level <= 1 || Int(item, "priceReal") > 0 || level <= Level;
        }

        private int UnlockPrice(JsonObject item)
        {
            float unlock = float.Parse(Str(item, "unlock"), CultureInfo.InvariantCulture);
            int price = 0;
            if (Int(item, "priceReal") > 0) price = (int)(Int(item, "priceReal") * unlock);
            if (SilverPrice(item) > 0) price = (int)Math.Ceiling(SilverPrice(item) / (Param("gold2silver", 20f) * Level) * unlock);
            return Math.Max(price, 1);
        }

        private int SellPrice(JsonObject item)
        {
            float coeff = Param("itemSellCoeff", 0.5f);
            if (Int(item, "priceReal") > 0)
                return (int)((int)(Int(item, "priceReal") * coeff) * Param("gold2silver", 20f)) * Level;
            return (int)(SilverPrice(item) * coeff);
        }

        /// <summary>Puts an owned item on: the equipped items it can't be worn with (same type or cross types) go back to the inventory.</summary>
        private void Equip(string id)
        {
            string type = Str(ShopItem(id), "type");
            var equipped = UserList("appearance");
            foreach (var other in equipped.Select(n => n.ToString()).Where(o => Str(ShopItem(o), "type") == type || Conflicts(ShopItem(o), ShopItem(id))).ToList())
            {
                Remove(equipped, other);
                UserList("inventory").Add(int.Parse(other));
            }
            Remove(UserList("inventory"), id);
            equipped.Add(int.Parse(id));
        }

        /// <summary>The default item of the same type as the one taken off (parameters.itemsDefault), put on in its place.</summary>
        private void EquipDefaultFor(JsonObject item)
        {
            var def = (Data("parameters")["itemsDefault"] as JsonArray ?? new JsonArray()).Select(n => n.ToString())
                .FirstOrDefault(d => Str(ShopItem(d), "type") == Str(item, "type"));
            if (def != null) Equip(def);
        }

        private bool Owns(string id) { return Contains(UserList("appearance"), id) || Contains(UserList("inventory"), id); }

        /// <summary>Buys an item not owned yet and puts it on; a locked item costs its gold unlock price.</summary>
        public JsonObject itemBuy(Call c)
        {
            var item = ShopItem(c.Value);
            if (item == null) return Error(ErrNotFound, "no such item");
            if (Owns(c.Value)) return Error(ErrRefused, "owned already");
            int silver = SilverPrice(item), gold = Int(item, "priceReal");
            if (!IsUnlocked(item)) { silver = 0; gold = UnlockPrice(item); }
            if (State.Gold < gold) return Error(ErrNoGold, "not enough gold");
            if (State.Silver < silver) return Error(ErrNoMoney, "not enough money");
            Pay(silver, gold);
            Equip(c.Value);
            return CurrentUser();
        }

        public JsonObject itemUse(Call c)
        {
            if (!Contains(UserList("inventory"), c.Value)) return Error(ErrRefused, "not in inventory");
            Equip(c.Value);
            return CurrentUser();
        }

        /// <summary>Takes an item off into the inventory, the slot's default going on; a default item stays on.</summary>
        public JsonObject itemDrop(Call c)
        {
            var item = ShopItem(c.Value);
            if (item == null || !Contains(UserList("appearance"), c.Value)) return Error(ErrRefused, "not put on");
            if (IsDefault(c.Value)) return CurrentUser();
            Remove(UserList("appearance"), c.Value);
            UserList("inventory").Add(int.Parse(c.Value));
            EquipDefaultFor(item);
            return CurrentUser();
        }

        /// <summary>Sells an owned item (not a default one) for its sell price in silver.</summary>
        public JsonObject itemSell(Call c)
        {
            var item = ShopItem(c.Value);
            if (item == null || !Owns(c.Value)) return Error(ErrRefused, "not owned");
            if (IsDefault(c.Value)) return Error(ErrRefused, "default items are not sold");
            bool wasOn = Contains(UserList("appearance"), c.Value);
            Remove(UserList("appearance"), c.Value);
            Remove(UserList("inventory"), c.Value);
            if (wasOn) EquipDefaultFor(item);
            State.Silver += SellPrice(item);
            return CurrentUser();
        }

        /// <summary>Raws are sold one at a time into the storage (reply: storage and money).</summary>
        public JsonObject buyRaws(Call c) { return BuyConsumable(c, "raw"); }

        /// <summary>Opens a closed room for its price (parameters.roomsInfo).</summary>
        public JsonObject buyRoom(Call c)
        {
            var info = Data("parameters")["roomsInfo"] as JsonObject;
            var room = info == null ? null : info[c.Value] as JsonObject;
            if (room == null) return Error(ErrNotFound, "no such room");
            if (Contains(UserList("rooms"), c.Value)) return Error(ErrRefused, "open already");
            int price = Int(room["price"], "value");
            bool gold = Str(room["price"], "type") == "gold" || Str(room["price"], "type") == "moneyReal";
            if (gold ? State.Gold < price : State.Silver < price) return Error(gold ? ErrNoGold : ErrNoMoney, "not enough money");
            Pay(gold ? 0 : price, gold ? price : 0);
            UserList("rooms").Add(c.Value);
            return CurrentUser();
        }

        /// <summary>Running and finished crafts: device id to the Unix time it finishes.</summary>
        private JsonObject Crafts
        {
            get
            {
                if (!(State.Data["crafts"] is JsonObject)) State.Data["crafts"] = new JsonObject();
                return (JsonObject)State.Data["crafts"];
            }
        }

        private JsonArray CraftEvents()
        {
            var events = new JsonArray();
            foreach (var kv in Crafts)
            {
                long endIn = Math.Max(0, (long)kv.Value - PlayerState.Now);
                events.Add(new JsonObject
                {
                    ["class"] = "Craft",
                    ["data"] = new JsonObject { ["id"] = int.Parse(kv.Key), ["state"] = endIn > 0 ? "in_progress" : "complete", ["endIn"] = endIn }
                });
            }
            return events;
        }

        /// <summary>Starts a craft on a device the player has put in the house: its raws leave the storage and it finishes after its duration (hours).</summary>
        public JsonObject craftStart(Call c)
        {
            var device = ShopItem(c.Value);
            if (device == null || device["craft"] == null || !Contains(UserList("appearance"), c.Value)) return Error(ErrRefused, "no such device in the house");
            if (Crafts[c.Value] != null) return Error(ErrRefused, "crafting already");
            var raws = (device["raws"] as JsonArray ?? new JsonArray()).GroupBy(n => n.ToString()).ToList();
            if (raws.Any(g => Stored(g.Key) < g.Count())) return Error(ErrRefused, "not enough raws");
            foreach (var g in raws) AddToStore(g.Key, -g.Count());
            double hours = double.Parse(Str(device, "duration"), CultureInfo.InvariantCulture);
            Crafts[c.Value] = PlayerState.Now + (long)(hours * 3600);
            return CurrentUser();
        }

        /// <summary>Finishes a running craft now for gold: user.craftCoef gold a minute left, at least 1.</summary>
        public JsonObject craftSpeedUp(Call c)
        {
            if (Crafts[c.Value] == null) return Error(ErrRefused, "not crafting");
            long left = (long)Crafts[c.Value] - PlayerState.Now;
            if (left <= 0) return Error(ErrRefused, "finished already");
            double coef = double.Parse(Str(State.User, "craftCoef") == "" ? "0" : Str(State.User, "craftCoef"), CultureInfo.InvariantCulture);
            int gold = Math.Max(1, (int)Math.Ceiling(left / 60.0 * coef));
            if (State.Gold < gold) return Error(ErrNoGold, "not enough gold");
            Pay(0, gold);
            Crafts[c.Value] = PlayerState.Now;
            return CurrentUser();
        }

        /// <summary>Takes a finished craft's product: an item into the storage, or the amount of a resource.</summary>
        public JsonObject receiveCraft(Call c)
        {
            var device = ShopItem(c.Value);
            if (device == null || Crafts[c.Value] == null || (long)Crafts[c.Value] > PlayerState.Now) return Error(ErrRefused, "no finished craft");
            Crafts.Remove(c.Value);
            int value = Int(device, "craftVal");
            switch (Str(device, "craft"))
            {
                case "silver": case "moneyGame": State.Silver += value; break;
                case "gold": case "moneyReal": State.Gold += value; break;
                case "tickets": case "exp": State.User[Str(device, "craft")] = Int(State.User, Str(device, "craft")) + value; break;
                default: AddToStore(value.ToString(), 1); break;
            }
            return CurrentUser();
        }

        private JsonArray HouseDrops
        {
            get
            {
                if (!(State.Data["houseDrops"] is JsonArray)) State.Data["houseDrops"] = new JsonArray();
                return (JsonArray)State.Data["houseDrops"];
            }
        }

        /// <summary>The items lying in houses, one event each ({dropID, itemID, playerSysID, category}).</summary>
        private JsonArray HomeDropEvents()
        {
            var events = new JsonArray();
            foreach (var drop in HouseDrops)
                events.Add(new JsonObject { ["class"] = "HomeDropItem", ["data"] = drop.DeepClone() });
            return events;
        }

        /// <summary>Picks up an item lying in a house: it leaves the house and goes into the storage.</summary>
        public JsonObject receiveHomeDropItem(Call c)
        {
            var drop = HouseDrops.FirstOrDefault(d => Str(d, "dropID") == c.Value);
            if (drop == null) return Error(ErrNotFound, "no such drop");
            HouseDrops.Remove(drop);
            AddToStore(Str(drop, "itemID"), 1);
            return CurrentUser();
        }

        /// <summary>A visit to the bot's house, counted for the tasks that ask for it.</summary>
        public JsonObject visitBot(Call c)
        {
            State.Data["botVisits"] = Int(State.Data, "botVisits") + 1;
            return Ok();
        }

        /// <summary>The task "visit your kitchen" is done once the kitchen is open and visited.</summary>
        public JsonObject taskHomeVisitKitchen(Call c)
        {
            if (!Contains(UserList("rooms"), "Kitchen")) return Error(ErrRefused, "kitchen closed");
            State.Data["kitchenVisited"] = true;
            return Ok();
        }
    }
}
