// Stand-in for the game server's cloth and beauty shop requests: the catalogue, trying items on (the
// tried items, the look and stats with them and their price), buying the tried items together,
// putting on and taking off with the try-on, buying a closed shop, and the shop configs the client
// downloads as bundles.
// Buying, using, dropping and selling one item are the generic item requests (HouseHandlers).
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        // The types worn on the character (clothes and organs), as the client's ShopParser files them.
        private static readonly string[] sWearable = {
            "shoes", "lb_clothes", "ub_clothes", "full_clothes", "hats", "accessories", "bangles_left", "bangles_right",
            "earrings", "necklaces", "animals", "handbag", "outdoor_accss", "gloves", "scarf", "ring_left", "ring_right",
            "big_bangles_left", "bangles_double", "wings", "item_in_the_mouth", "keep_in_hand", "gloves_long",
            "eyes", "hair", "nose", "mouth", "skin_color", "special_features", "brows"
        };

        /// <summary>The ids tried on and not owned, in the order they were tried.</summary>
        private JsonArray Tried
        {
            get
            {
                if (!(State.Data["triedItems"] is JsonArray)) State.Data["triedItems"] = new JsonArray();
                return (JsonArray)State.Data["triedItems"];
            }
        }

        /// <summary>The catalogue; the client sends its version and gets the whole catalogue.</summary>
        public JsonObject getShop(Call c) { return Ok(Data("shop")); }

        /// <summary>Tries an item of the player's sex on: it replaces the tried items it can't be worn with.</summary>
        public JsonObject itemTry(Call c)
        {
            var item = ShopItem(c.Value);
            if (item == null || !sWearable.Contains(Str(item, "type")) || Str(item, "visible") != "1")
                return Error(ErrNotFound, "no such item to try");
            if ((Str(item, "sex") == "m") != (Str(State.User, "sex") == "m"))
                return Error(ErrRefused, "item of the other sex");
            UntryConflicts(item);
            Tried.Add(int.Parse(c.Value));
            return Ok(TriedData());
        }

        public JsonObject itemUnTry(Call c)
        {
            if (!Contains(Tried, c.Value)) return Error(ErrRefused, "not tried");
            Remove(Tried, c.Value);
            return Ok(TriedData());
        }

        public JsonObject clearTriedItems(Call c)
        {
            Tried.Clear();
            return CurrentUser();
        }

        /// <summary>Buys every tried item together and puts them on; nothing is bought when the money is short.</summary>
        public JsonObject itemsBuy(Call c)
        {
            var items = TriedToBuy().ToList();
            int silver = items.Sum(i => Price(i, false)), gold = items.Sum(i => Price(i, true));
            if (State.Gold < gold) return Error(ErrNoGold, "not enough gold");
            if (State.Silver < silver) return Error(ErrNoMoney, "not enough money");
            Pay(silver, gold);
            foreach (var item in items) Equip(Str(item, "id"));
            Tried.Clear();
            return CurrentUser();
        }

        /// <summary>
        /// A closed shop (data: its number, 1 for the first of parameters.shopsInfo) bought for its
        /// price in gold, once: the user's "shops" then has it bought. A shop the player's level opens
        /// is not sold.
        /// </summary>
        public JsonObject buyShop(Call c)
        {
            int id;
            int.TryParse(c.Value, out id);
            var info = id < 1 ? null : ((JsonObject)Data("parameters")["shopsInfo"]).Select(kv => kv.Value).ElementAtOrDefault(id - 1);
            if (info == null) return Error(ErrNotFound, "no such shop");
            var shops = (JsonObject)State.User["shops"];
            if (Int(info, "level") <= Int(State.User, "level") || Str(shops[id.ToString()], "isBought") == "1")
                return Error(ErrRefused, "shop already open");
            if (!Pay(0, Int(info, "price"))) return Error(ErrNoGold, "not enough gold");
            shops[id.ToString()] = new JsonObject { ["isBought"] = "1" };
            return CurrentUser();
        }

        /// <summary>Puts an owned item on, the tried items it can't be worn with coming off.</summary>
        public JsonObject itemUseAndTry(Call c)
        {
            if (!Contains(UserList("inventory"), c.Value)) return Error(ErrRefused, "not in inventory");
            UntryConflicts(ShopItem(c.Value));
            Equip(c.Value);
            return CurrentUser();
        }

        /// <summary>Takes an item off into the inventory and off the tried look.</summary>
        public JsonObject itemDropAndUntry(Call c)
        {
            var dropped = itemDrop(c);
            if ((string)dropped["status"] != "success") return dropped;
            Remove(Tried, c.Value);
            return CurrentUser();
        }

        /// <summary>The tried look as the user record carries it ("triedData"); bought items leave the tried list.</summary>
        private void RefreshTriedData()
        {
            foreach (var id in Tried.Select(n => n.ToString()).Where(id => Owns(id) || ShopItem(id) == null).ToList())
                Remove(Tried, id);
            State.User["triedData"] = TriedData();
        }

        /// <summary>
        /// What ItemsTryFasade parses: the worn items with the tried ones in their place (empty when
        /// nothing is tried), the skills and max energy with that look, and the price of the tried items.
        /// </summary>
        private JsonObject TriedData()
        {
            var worn = UserList("appearance").Select(n => n.ToString()).ToList();
            var look = worn.ToList();
            foreach (var id in Tried.Select(n => n.ToString()))
            {
                var item = ShopItem(id);
                look.RemoveAll(w => Conflicts(ShopItem(w), item));
                look.Add(id);
            }
            var skills = (State.User["skills"] as JsonArray ?? new JsonArray()).Select(IntOf).ToArray();
            var add = (State.User["skillsAdd"] as JsonArray ?? new JsonArray()).Select(IntOf).ToArray();
            var newSkills = new JsonArray();
            for (int k = 0; k < skills.Length; k++)
                newSkills.Add(skills[k] + (k < add.Length ? add[k] : 0) + Bonus(look, "skill" + (k + 1) + "Bonus") - Bonus(worn, "skill" + (k + 1) + "Bonus"));
            var toBuy = TriedToBuy().ToList();
            return new JsonObject
            {
                ["new_appearance"] = new JsonArray((Tried.Count == 0 ? new string[0] : look.ToArray()).Select(id => (JsonNode)int.Parse(id)).ToArray()),
                ["new_skills"] = newSkills,
                ["new_maxEnergy"] = Int(State.User, "maxEnergy") + Bonus(look, "energyBonus") - Bonus(worn, "energyBonus"),
                ["new_profitBonus"] = 100,
                ["ingame_cost"] = toBuy.Sum(i => Price(i, false)),
                ["outgame_cost"] = toBuy.Sum(i => Price(i, true))
            };
        }

        private System.Collections.Generic.IEnumerable<JsonObject> TriedToBuy()
        {
            return Tried.Select(n => n.ToString()).Where(id => !Owns(id)).Select(ShopItem).Where(i => i != null);
        }

        /// <summary>The silver or gold an item costs now: a locked item costs its gold unlock price only.</summary>
        private int Price(JsonObject item, bool gold)
        {
            if (!IsUnlocked(item)) return gold ? UnlockPrice(item) : 0;
            return gold ? Int(item, "priceReal") : SilverPrice(item);
        }

        private int Bonus(System.Collections.Generic.IEnumerable<string> ids, string key)
        {
            return ids.Select(ShopItem).Where(i => i != null).Sum(i => Int(i, key));
        }

        private void UntryConflicts(JsonObject item)
        {
            foreach (var id in Tried.Select(n => n.ToString()).Where(id => Conflicts(ShopItem(id), item)).ToList())
                Remove(Tried, id);
        }

        /// <summary>Two items can't be worn together: the same type, or a type the worn one's cross types (parameters.itemCrossTypes) name.</summary>
        private bool Conflicts(JsonObject worn, JsonObject added)
        {
            if (worn == null || added == null) return false;
            string a = Str(worn, "type"), b = Str(added, "type");
            var cross = Data("parameters")["itemCrossTypes"] as JsonObject;
            var list = cross == null ? null : cross[a] as JsonArray;
            return a == b || (list != null && list.Any(t => t != null && t.ToString() == b));
        }

        /// <summary>The configs the client downloads (data "bundles": name to category, version, text), as sysMetaInfoMobile lists them.</summary>
        private JsonObject BundleMetas()
        {
            var metas = new JsonObject();
            if (State.Data["bundles"] is JsonObject)
                foreach (var kv in (JsonObject)State.Data["bundles"])
                    metas[kv.Key] = new JsonObject
                    {
                        ["category"] = Str(kv.Value, "category"),
                        ["version"] = Int(kv.Value, "version"),
                        ["size"] = Encoding.UTF8.GetByteCount(Str(kv.Value, "text")),
                        ["url"] = State.GameServerUrl + "/bundles/" + kv.Key
                    };
            return metas;
        }

        /// <summary>A bundle's content by name ("" for an unknown one, which the client loads as blank).</summary>
        public byte[] Bundle(string name)
        {
            var bundles = State.Data["bundles"] as JsonObject;
            return Encoding.UTF8.GetBytes(bundles == null || bundles[name] == null ? "" : Str(bundles[name], "text"));
        }
    }
}
