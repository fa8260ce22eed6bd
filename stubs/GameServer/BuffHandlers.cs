// Stand-in for the game server's buff shop, storage, energy, bank and promo requests.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        private const int ErrNoMoney = 101, ErrNoGold = 102, ErrBadPayment = 550, ErrNotFound = 404, ErrRefused = 400;

        /// <summary>A catalogue item (the getShop "items" the consumables come from) by id, or null.</summary>
        private JsonObject ShopItem(string id)
        {
            var items = State.Data["shop"] == null ? null : State.Data["shop"]["items"] as JsonArray;
            return items == null ? null : items.OfType<JsonObject>().FirstOrDefault(i => Str(i, "id") == id);
        }

        private static string Str(JsonNode node, string key)
        {
            var v = node == null ? null : node[key];
            return v == null ? "" : v.ToString();
        }

        private static int Int(JsonNode node, string key)
        {
            int n;
            return int.TryParse(Str(node, key), out n) ? n : 0;
        }

        private JsonObject Store
        {
            get
            {
                if (!(State.User["store"] is JsonObject)) State.User["store"] = new JsonObject();
                return (JsonObject)State.User["store"];
            }
        }

        private int Stored(string id) { return Int(Store, id); }

        private void AddToStore(string id, int count)
        {
            int left = Stored(id) + count;
            if (left > 0) Store[id] = left; else Store.Remove(id);
        }

        /// <summary>Storage and money, the answer HandleCheatBuy parses.</summary>
        private JsonObject StoreAndMoney()
        {
            return Ok(new JsonObject { ["store"] = Store.DeepClone(), ["moneyGame"] = State.Silver, ["moneyReal"] = State.Gold });
        }

        /// <summary>Takes the item's price (priceIngame silver, priceReal gold); the error answer when money is short.</summary>
        private JsonObject PayFor(JsonObject item)
        {
            int silver = Int(item, "priceIngame"), gold = Int(item, "priceReal");
            if (State.Gold < gold) return Error(ErrNoGold, "not enough gold");
            if (State.Silver < silver) return Error(ErrNoMoney, "not enough money");
            Pay(silver, gold);
            return null;
        }

        /// <summary>Buys one consumable of the type the request sells into storage.</summary>
        private JsonObject BuyConsumable(Call c, string type)
        {
            var item = ShopItem(c.Value);
            if (item == null || Str(item, "type") != type || Str(item, "visible") != "1" || item["packItems"] != null)
                return Error(ErrNotFound, "no such item for sale");
            if (!string.IsNullOrEmpty(Str(item, "bankCard")))
                return Error(ErrRefused, "sold for real money only");
            var refused = PayFor(item);
            if (refused != null) return refused;
            AddToStore(c.Value, 1);
            return StoreAndMoney();
        }

        public JsonObject buffBuy(Call c) { return BuyConsumable(c, "buffs"); }
        public JsonObject energyBuy(Call c) { return BuyConsumable(c, "energetics"); }
        public JsonObject cheatBuy(Call c) { return BuyConsumable(c, "super_actions"); }

        /// <summary>A pack sold for gold or silver: its price is taken and every contained item is stored.</summary>
        public JsonObject buyPackage(Call c)
        {
            var pack = ShopItem(c.Value);
            var content = pack == null ? null : pack["packItems"] as JsonArray;
            if (content == null || Str(pack, "visible") != "1") return Error(ErrNotFound, "no such pack");
            if (!string.IsNullOrEmpty(Str(pack, "bankCard"))) return Error(ErrRefused, "sold for real money only");
            var refused = PayFor(pack);
            if (refused != null) return refused;
            foreach (var entry in content)
                AddToStore(Str(entry, "id"), Int(entry, "count"));
            return StoreAndMoney();
        }

        /// <summary>Running buffs: item id to the Unix time it ends (seconds).</summary>
        private JsonObject ActiveBuffs
        {
            get
            {
                if (!(State.Data["activeBuffs"] is JsonObject)) State.Data["activeBuffs"] = new JsonObject();
                return (JsonObject)State.Data["activeBuffs"];
            }
        }

        /// <summary>The "Buff" events of the running buffs, with the seconds each has left.</summary>
        private JsonArray BuffEvents()
        {
            var events = new JsonArray();
            foreach (var kv in ActiveBuffs.ToList())
            {
                long endIn = (long)kv.Value - PlayerState.Now;
                if (endIn <= 0) { ActiveBuffs.Remove(kv.Key); continue; }
                events.Add(new JsonObject
                {
                    ["class"] = "Buff",
                    ["data"] = new JsonObject { ["id"] = kv.Key, ["count"] = 1, ["state"] = "in_progress", ["endIn"] = endIn }
                });
            }
            return events;
        }

        /// <summary>Takes a stored buff and starts it for its duration (hours); a buff already running is prolonged.</summary>
        public JsonObject useBuff(Call c)
        {
            var item = ShopItem(c.Value);
            if (item == null || Str(item, "type") != "buffs") return Error(ErrNotFound, "no such buff");
            if (Stored(c.Value) < 1) return Error(ErrRefused, "not in storage");
            AddToStore(c.Value, -1);
            long start = Math.Max(PlayerState.Now, ActiveBuffs[c.Value] == null ? 0 : (long)ActiveBuffs[c.Value]);
            ActiveBuffs[c.Value] = start + Int(item, "duration") * 3600L;
            var user = (JsonObject)State.User.DeepClone();
            user["events"] = BuffEvents();
            return Ok(user);
        }

        /// <summary>Energy as the user record keeps it ({"energy", "nextAfter"}), regrown by one every timeEnergy seconds up to maxEnergy.</summary>
        private int Energy()
        {
            var node = State.User["energy"];
            int energy = node is JsonObject ? Int(node, "energy") : Int(State.User, "energy");
            int max = Int(State.User, "maxEnergy");
            int period = EnergyPeriod;
            long now = PlayerState.Now;
            long since = State.Data["energyTime"] == null ? now : (long)State.Data["energyTime"];
            if (energy >= max) since = now;
            int grown = period > 0 ? (int)((now - since) / period) : 0;
            if (grown > 0)
            {
                energy = Math.Min(max, energy + grown);
                since += grown * (long)period;
            }
            SetEnergy(energy, since, period);
            return energy;
        }

        /// <summary>Seconds for one energy to regrow (getParameters' timeEnergy); 0: none regrows.</summary>
        private int EnergyPeriod { get { return Int(State.Data["parameters"], "timeEnergy"); } }

        private void SetEnergy(int energy, long since, int period)
        {
            bool full = energy >= Int(State.User, "maxEnergy") || period <= 0;
            State.Data["energyTime"] = full ? PlayerState.Now : since;
            State.User["energy"] = new JsonObject { ["energy"] = energy, ["nextAfter"] = full ? 0 : period - (PlayerState.Now - since) };
        }

        /// <summary>Takes a stored energetic and adds its energyBonus, up to maxEnergy; refused when energy is full.</summary>
        public JsonObject useEnergetic(Call c)
        {
            var item = ShopItem(c.Value);
            if (item == null || Str(item, "type") != "energetics") return Error(ErrNotFound, "no such energetic");
            if (Stored(c.Value) < 1) return Error(ErrRefused, "not in storage");
            int energy = Energy(), max = Int(State.User, "maxEnergy");
            if (energy >= max) return Error(ErrRefused, "energy is full");
            AddToStore(c.Value, -1);
            SetEnergy(Math.Min(max, energy + Int(item, "energyBonus")), (long)State.Data["energyTime"], EnergyPeriod);
            return Ok(new JsonObject { ["energy"] = State.User["energy"].DeepClone(), ["maxEnergy"] = Int(State.User, "maxEnergy"), ["store"] = Store.DeepClone() });
        }

        /// <summary>The bank's cards by category (BankCards.Parse), as getParameters carries them.</summary>
        private JsonObject BankCards() { return Data("parameters")["bankCards"] as JsonObject ?? new JsonObject(); }

        /// <summary>The running promos; each one's date_finish is the seconds it has left (the seed's seconds count from the first ask).</summary>
        public JsonObject getPromos(Call c)
        {
            var promos = new JsonArray();
            foreach (var seed in (State.Data["promos"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                if (seed["ends"] == null) seed["ends"] = PlayerState.Now + Int(seed, "date_finish");
                long left = (long)seed["ends"] - PlayerState.Now;
                if (left <= 0) continue;
                var promo = (JsonObject)seed.DeepClone();
                promo.Remove("ends");
                promo["date_finish"] = left;
                promos.Add(promo);
            }
            return Ok(new JsonObject { ["promos"] = promos });
        }

        /// <summary>A promo paid with game money: the card's price in its currency, then its bonuses are credited.</summary>
        public JsonObject buyPromo(Call c)
        {
            string cardId = c.Arg("productId");
            var promo = (Data("promos") as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .FirstOrDefault(p => p["params"] != null && Str(p["params"], "bankCard") == cardId);
            var card = FindCard(cardId);
            if (promo == null || card == null) return Error(ErrNotFound, "no such promo");
            string payType = Str(card, "payType");
            // payType "money" is real money, bought through the store only.
            if (payType != "gold" && payType != "silver") return Error(ErrBadPayment, "sold for real money only");
            int price = Int(card, "price");
            var refused = payType == "gold" ? (State.Gold < price ? Error(ErrNoGold) : null) : (State.Silver < price ? Error(ErrNoMoney) : null);
            if (refused != null) return refused;
            Pay(payType == "silver" ? price : 0, payType == "gold" ? price : 0);
            foreach (var bonus in (promo["params"]["bonuses"] as JsonArray ?? new JsonArray()))
            {
                string type = Str(bonus, "type");
                if (type == "item") AddToStore(Str(bonus, "value"), Int(bonus, "count"));
                else if (type == "silver" || type == "moneyGame") State.Silver += Int(bonus, "value");
                else if (type == "gold" || type == "moneyReal") State.Gold += Int(bonus, "value");
            }
            return CurrentUser();
        }

        private JsonObject FindCard(string id)
        {
            return BankCards().Select(kv => kv.Value as JsonArray).Where(a => a != null)
                .SelectMany(a => a.OfType<JsonObject>()).FirstOrDefault(card => Str(card, "id") == id);
        }

        /// <summary>The bank's offer for missing money: the cheapest card of that currency that covers the amount.</summary>
        public JsonObject settingsNeedMoney(Call c)
        {
            string currency = c.Arg("currency") == "silver" ? "silver" : "gold";
            int amount = Int(c.Data, "amount");
            var cards = (BankCards()[currency] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                .Where(card => Int(card, "final") >= amount).OrderBy(card => Int(card, "final"));
            var offer = cards.FirstOrDefault();
            return Ok(new JsonObject { ["amount"] = amount, ["currency"] = currency, ["card"] = offer == null ? "" : Str(offer, "id") });
        }

        /// <summary>A card paid in gold: its price in gold for its final value in silver.</summary>
        public JsonObject exchangeReal(Call c)
        {
            var card = FindCard(c.Value);
            if (card == null || Str(card, "payType") != "gold") return Error(ErrNotFound, "no such card");
            if (!Pay(0, Int(card, "price"))) return Error(ErrNoGold, "not enough gold");
            State.Silver += Int(card, "final");
            return StoreAndMoney();
        }

        /// <summary>Real-money purchases: the store's payment can't be verified here (billing is never paid), so nothing is credited.</summary>
        public JsonObject buyCoins(Call c) { return Error(ErrBadPayment, "payment not verified"); }
        public JsonObject itemBuyInApp(Call c) { return Error(ErrBadPayment, "payment not verified"); }
    }
}
