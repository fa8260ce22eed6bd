// Stand-in for the game server's progress requests: achievements and their level rewards, the daily
// bonus row and the daily wheel, the paid wheel of fortune, office works, tops with their rank
// tables and rewards, news, viral posts and the bonus for a friend's level-up.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        private static readonly Random sProgressRandom = new Random();

        /// <summary>Days since the epoch (UTC): the daily bonus and the daily wheel are once a day.</summary>
        private static long ProgressToday { get { return PlayerState.Now / 86400; } }

        private static int ProgressSecondsToNextDay { get { return (int)(86400 - PlayerState.Now % 86400); } }

        /// <summary>A section of the player's own progress (created on first use).</summary>
        private JsonObject ProgressState(string key)
        {
            if (!(State.Data[key] is JsonObject)) State.Data[key] = new JsonObject();
            return (JsonObject)State.Data[key];
        }

        private int ProgressInt(JsonNode node, int otherwise = 0)
        {
            int value;
            return node != null && int.TryParse(node.ToString(), out value) ? value : otherwise;
        }

        /// <summary>Credits one prize of the server's resource form ("silver" | "gold" | "tickets" | "wheel_spins" | "item" | "jackpot").</summary>
        private void ProgressCredit(string type, int value)
        {
            switch (type)
            {
                case "silver": case "moneyGame": State.Silver += value; break;
                case "gold": case "moneyReal": case "jackpot": State.Gold += value; break;
                case "tickets": State.User["tickets"] = ProgressInt(State.User["tickets"]) + value; break;
                case "wheel_spins": State.User["spinsWheel"] = ProgressInt(State.User["spinsWheel"]) + value; break;
                case "item":
                    if (!(State.User["inventory"] is JsonArray)) State.User["inventory"] = new JsonArray();
                    ((JsonArray)State.User["inventory"]).Add(value);
                    break;
            }
        }

        // ---------------------------------------------------------------- achievements

        /// <summary>The achievements; a daily one's "endIn" is the time left of the day.</summary>
        public JsonObject getAchivements(Call c)
        {
            var list = (JsonArray)Data("achievements");
            foreach (var a in list)
                if ((string)a["period"] == "daily") a["endIn"] = ProgressSecondsToNextDay;
            return Ok(list);
        }

        /// <summary>The oldest reached level whose reward is not taken pays its bonus ("s100" silver, "g5" gold), once.</summary>
        public JsonObject receiveAchievementBonus(Call c)
        {
            int id;
            int.TryParse(c.Value, out id);
            var progress = State.User["achivements"] as JsonArray;
            var entry = progress == null ? null : progress.FirstOrDefault(e => ProgressInt(e["id"]) == id);
            var desc = ((JsonArray)Data("achievements")).FirstOrDefault(a => ProgressInt(a["id"]) == id);
            if (entry == null || desc == null) return Error(404, "no such achievement");
            int rewarded = ProgressInt(entry["rewarded"]);
            if (rewarded >= ProgressInt(entry["level"])) return Error(400, "no reward to take");
            string bonus = (string)desc["bonuses"][rewarded];
            ProgressCredit(bonus[0] == 'g' ? "gold" : "silver", int.Parse(bonus.Substring(1)));
            entry["rewarded"] = rewarded + 1;
            return CurrentUser();
        }

        // ---------------------------------------------------------------- daily bonus

        /// <summary>
        /// The row of days: "day" is the index of the bonus that can be taken today (state complete)
        /// or, once today's is taken, of tomorrow's (state in_progress until the day ends). A day
        /// missed starts the row again; the last day's bonus is repeated after the row.
        /// </summary>
        private int DailyBonusDay(out bool canTake)
        {
            var daily = ProgressState("dailyBonus");
            long last = daily["takenDay"] == null ? -10 : (long)daily["takenDay"];
            int day = ProgressInt(daily["day"]);
            canTake = last < ProgressToday;
            if (last < ProgressToday - 1) day = 0;
            return day;
        }

        private JsonArray DailyBonusEvents()
        {
            bool canTake;
            int day = DailyBonusDay(out canTake);
            return new JsonArray(new JsonObject
            {
                ["class"] = "DailyBonus",
                ["data"] = new JsonObject { ["day"] = day, ["state"] = canTake ? "complete" : "in_progress", ["endIn"] = canTake ? 0 : ProgressSecondsToNextDay }
            });
        }

        /// <summary>Today's bonus of the row (the last entry for days past the list), once a day.</summary>
        public JsonObject receiveDailyBonus(Call c)
        {
            bool canTake;
            int day = DailyBonusDay(out canTake);
            if (!canTake) return Error(400, "daily bonus already taken today");
            var days = (JsonArray)Data("parameters")["dailyBonuses"];
            var reward = days[Math.Min(day, days.Count - 1)];
            ProgressCredit("tickets", ProgressInt(reward["tickets"]));
            ProgressCredit("gold", ProgressInt(reward["gold"]));
            var daily = ProgressState("dailyBonus");
            daily["takenDay"] = ProgressToday;
            daily["day"] = day + 1;
            // The row's last day also gives a turn of the daily wheel, its sector drawn now.
            if (day >= days.Count - 1)
                State.Data["dailyWheel"] = new JsonObject { ["winSector"] = WheelDraw() };
            return CurrentUser();
        }

        // ---------------------------------------------------------------- wheel of fortune

        private int WheelDraw()
        {
            return sProgressRandom.Next(((JsonArray)Data("wheel")).Count);
        }

        private void WheelCredit(int sector)
        {
            var prize = ((JsonArray)Data("wheel"))[sector];
            ProgressCredit((string)prize["type"], ProgressInt(prize["value"]));
        }

        /// <summary>The daily wheel won at the end of the daily bonus row (Data.dailyWheel { winSector }), until it is taken.</summary>
        private JsonArray WheelEvents()
        {
            var wheel = State.Data["dailyWheel"];
            if (wheel == null) return new JsonArray();
            return new JsonArray(new JsonObject
            {
                ["class"] = "DailyBonusWheel",
                ["data"] = new JsonObject { ["state"] = "complete", ["wheelOfFortune"] = Data("wheel"), ["winSector"] = (int)wheel["winSector"] }
            });
        }

        public JsonObject getWheelContent(Call c)
        {
            return Ok(Data("wheel"));
        }

        /// <summary>The daily wheel's drawn sector is credited, once.</summary>
        public JsonObject receiveDailyBonusWheel(Call c)
        {
            var wheel = State.Data["dailyWheel"];
            if (wheel == null) return Error(400, "no daily wheel");
            WheelCredit((int)wheel["winSector"]);
            State.Data.Remove("dailyWheel");
            return CurrentUser();
        }

        /// <summary>
        /// A paid spin takes one of the player's spins, draws a sector at random and credits it; the
        /// body names the sector, the updated user comes as a getCurrentUser callback.
        /// </summary>
        public JsonObject getWheelWinBonusId(Call c)
        {
            int spins = ProgressInt(State.User["spinsWheel"]);
            if (spins <= 0) return Error(400, "no wheel spins");
            State.User["spinsWheel"] = spins - 1;
            int sector = WheelDraw();
            WheelCredit(sector);
            var answer = Ok(new JsonObject { ["bonus"] = new JsonObject { ["sector"] = sector } });
            answer["extraData"] = new JsonObject
            {
                ["callbacks"] = new JsonArray(new JsonObject { ["command"] = "getCurrentUser", ["result"] = CurrentUser() })
            };
            return answer;
        }

        /// <summary>Spins cost oneWheelTurnCost gold each; data is the count (1 when absent).</summary>
        public JsonObject buyWheelSpins(Call c)
        {
            int count;
            if (!int.TryParse(c.Value, out count)) count = 1;
            if (count <= 0) return Error(400, "invalid count");
            int price = ProgressInt(Data("parameters")["oneWheelTurnCost"], 1) * count;
            if (!Pay(0, price)) return Error(102, "insufficient gold");
            State.User["spinsWheel"] = ProgressInt(State.User["spinsWheel"]) + count;
            return CurrentUser();
        }

        /// <summary>The spins left are dropped.</summary>
        public JsonObject clearWheelOfFortune(Call c)
        {
            State.User["spinsWheel"] = 0;
            return CurrentUser();
        }

        // ---------------------------------------------------------------- office works

        private JsonNode WorkFind(int id)
        {
            return ((JsonArray)Data("works")).FirstOrDefault(w => ProgressInt(w["id"]) == id);
        }

        /// <summary>The running work (Data.activeWork { id, end }), or null.</summary>
        private JsonObject WorkActive { get { return State.Data["activeWork"] as JsonObject; } }

        private int WorkSecondsLeft { get { return (int)Math.Max(0, (long)WorkActive["end"] - PlayerState.Now); } }

        private JsonObject WorkEvent()
        {
            int left = WorkSecondsLeft;
            return new JsonObject
            {
                ["class"] = "Work",
                ["data"] = new JsonObject { ["id"] = (int)WorkActive["id"], ["state"] = left > 0 ? "in_progress" : "complete", ["endIn"] = left }
            };
        }

        private JsonArray WorkEvents()
        {
            return WorkActive == null ? new JsonArray() : new JsonArray(WorkEvent());
        }

        public JsonObject getWorks(Call c)
        {
            return Ok(Data("works"));
        }

        /// <summary>One work at a time, of the player's level or below; it ends after its length in minutes.</summary>
        public JsonObject workStart(Call c)
        {
            int id;
            int.TryParse(c.Value, out id);
            var work = WorkFind(id);
            if (work == null) return Error(404, "no such work");
            if (WorkActive != null) return Error(400, "a work is already running");
            if (ProgressInt(work["level"]) > ProgressInt(State.User["level"])) return Error(400, "level too low");
            State.Data["activeWork"] = new JsonObject { ["id"] = id, ["end"] = PlayerState.Now + ProgressInt(work["length"]) * 60L };
            return Ok(WorkEvent());
        }

        /// <summary>The running work's state (complete once its time is up).</summary>
        public JsonObject workComplete(Call c)
        {
            if (WorkActive == null) return Error(404, "no work running");
            return Ok(WorkEvent());
        }

        /// <summary>The running work ends unpaid; the body is the player's events.</summary>
        public JsonObject workCancel(Call c)
        {
            if (WorkActive == null) return Error(404, "no work running");
            State.Data.Remove("activeWork");
            return Ok(CurrentUser()["body"]["events"].DeepClone());
        }

        /// <summary>
        /// The running work ends now for gold: the share of its time left times salary^(5/11),
        /// rounded, at least 1 (the price the office shows).
        /// </summary>
        public JsonObject workSpeedUp(Call c)
        {
            if (WorkActive == null) return Error(404, "no work running");
            var work = WorkFind((int)WorkActive["id"]);
            int left = WorkSecondsLeft;
            if (left <= 0) return Error(400, "work already complete");
            double part = left / 60.0 / ProgressInt(work["length"]);
            int price = Math.Max(1, (int)Math.Round(part * Math.Pow(ProgressInt(work["profit"]), 0.45454544), MidpointRounding.ToEven));
            if (!Pay(0, price)) return Error(102, "insufficient gold");
            WorkActive["end"] = PlayerState.Now;
            return CurrentUser();
        }

        /// <summary>A finished work pays its salary times the player's level; an unfinished one answers its state.</summary>
        public JsonObject receiveWorkBonus(Call c)
        {
            if (WorkActive == null) return Error(404, "no work running");
            if (WorkSecondsLeft > 0) return Ok(WorkEvent()["data"].DeepClone());
            var work = WorkFind((int)WorkActive["id"]);
            State.Data.Remove("activeWork");
            State.Silver += ProgressInt(work["profit"]) * Math.Max(1, ProgressInt(State.User["level"]));
            return CurrentUser();
        }

        // ---------------------------------------------------------------- tops

        private JsonNode TopsFind(string id)
        {
            return ((JsonArray)Data("tops")).FirstOrDefault(t => (string)t["id"] == id);
        }

        /// <summary>A top with its challenge's time left: a challenge runs to the end of the week (Monday 00:00 UTC).</summary>
        private JsonNode TopsDesc(JsonNode top)
        {
            top = top.DeepClone();
            if (top["award"] != null)
            {
                long now = PlayerState.Now;
                long dayOfWeek = (now / 86400 + 3) % 7; // 1970-01-01 was a Thursday: Monday = 0
                top["endIn"] = (int)((7 - dayOfWeek) * 86400 - now % 86400);
            }
            return top;
        }

        public JsonObject topsList(Call c)
        {
            return Ok(new JsonArray(((JsonArray)Data("tops")).Select(TopsDesc).ToArray()));
        }

        public JsonObject topsGetById(Call c)
        {
            var top = TopsFind(c.Value);
            return top == null ? Error(404, "no such top") : Ok(TopsDesc(top));
        }

        /// <summary>The current table: the top's players and the player, by rating.</summary>
        public JsonObject topsRankTableCurrent(Call c)
        {
            return TopsTable(c.Value, Data("topPlayers")[c.Value] as JsonArray, true);
        }

        /// <summary>The player's social friends who play (the top's players among them) and the player.</summary>
        public JsonObject topsRankTableFriends(Call c)
        {
            var friends = State.Data["social"]["friends"]["items"].AsArray().Select(f => f["id"].ToString()).ToList();
            var lines = Data("topPlayers")[c.Value] as JsonArray;
            var mine = new JsonArray((lines ?? new JsonArray()).Where(l => friends.Contains((string)l["player"]["id"])).Select(l => l.DeepClone()).ToArray());
            return TopsTable(c.Value, mine, true);
        }

        /// <summary>A challenge's last round as it ended.</summary>
        public JsonObject topsRankTablePrevious(Call c)
        {
            return TopsTable(c.Value, Data("topPrevious")[c.Value] as JsonArray, false);
        }

        /// <summary>
        /// { players: [ { player, place, rating, reward } ], user: line }: sorted by rating, places from 1;
        /// a challenge's reward is firstPlace for the first and pool / winningPlaces for the other winners.
        /// </summary>
        private JsonObject TopsTable(string id, JsonArray lines, bool withUser)
        {
            var top = TopsFind(id);
            if (top == null) return Error(404, "no such top");
            var all = (lines ?? new JsonArray()).Select(l => l.DeepClone()).ToList();
            string userId = (string)State.User["id"];
            if (withUser && !all.Any(l => (string)l["player"]["id"] == userId))
                all.Add(new JsonObject { ["player"] = State.User.DeepClone(), ["rating"] = ProgressInt(Data("topRatings")[id]) });
            all = all.OrderByDescending(l => ProgressInt(l["rating"])).ToList();
            var award = top["award"];
            JsonNode user = null;
            for (int i = 0; i < all.Count; i++)
            {
                int place = i + 1;
                all[i]["place"] = place;
                int reward = 0;
                if (award != null && place <= ProgressInt(award["winningPlaces"]))
                    reward = place == 1 ? ProgressInt(award["firstPlace"]) : ProgressInt(award["pool"]) / Math.Max(1, ProgressInt(award["winningPlaces"]));
                all[i]["reward"] = reward;
                if ((string)all[i]["player"]["id"] == userId) user = all[i].DeepClone();
            }
            var body = new JsonObject { ["players"] = new JsonArray(all.ToArray()) };
            if (user != null) body["user"] = user;
            return Ok(body);
        }

        /// <summary>Won places waiting to be taken (Data.topRewards [ { top, place, reward: { gold: n } } ]).</summary>
        private JsonArray TopRewardEvents()
        {
            var rewards = State.Data["topRewards"] as JsonArray ?? new JsonArray();
            return new JsonArray(rewards.Select(r => (JsonNode)new JsonObject { ["class"] = "TopReward", ["data"] = r.DeepClone() }).ToArray());
        }

        /// <summary>Every won place (place 1 or more) waiting pays its reward, once.</summary>
        public JsonObject topsReceiveReward(Call c)
        {
            var rewards = State.Data["topRewards"] as JsonArray;
            if (rewards == null || rewards.Count == 0) return Error(400, "no top reward");
            foreach (var r in rewards.Where(r => ProgressInt(r["place"]) > 0))
                foreach (var kv in (JsonObject)r["reward"])
                    ProgressCredit(kv.Key, ProgressInt(kv.Value));
            State.Data.Remove("topRewards");
            return CurrentUser();
        }

        // ---------------------------------------------------------------- news, virals, friends

        /// <summary>The news the player has not been sent yet; each is sent once.</summary>
        public JsonObject getNews(Call c)
        {
            var sent = ProgressState("newsSent");
            var news = ((JsonArray)Data("news")).Where(n => sent[n["id"].ToString()] == null).Select(n => n.DeepClone()).ToArray();
            foreach (var n in news) sent[n["id"].ToString()] = true;
            return Ok(new JsonArray(news));
        }

        /// <summary>The post of the viral's type (data { type, param... }).</summary>
        public JsonObject getViral(Call c)
        {
            var viral = Data("virals")[c.Arg("type")];
            return viral == null ? Error(404, "no such viral") : Ok(viral.DeepClone());
        }

        /// <summary>A friend's level-up pays friendUpBonus once per friend and level (data: the friend's id).</summary>
        public JsonObject receiveFriendUpBonus(Call c)
        {
            string id = c.Value;
            var friend = State.Data["social"]["friends"]["items"].AsArray().FirstOrDefault(f => f["id"].ToString() == id);
            if (friend == null) return Error(404, "not a friend");
            string key = id + ":" + ProgressInt(friend["level"]);
            var paid = ProgressState("friendUpPaid");
            if (paid[key] != null) return Error(400, "bonus already taken");
            paid[key] = true;
            foreach (var kv in (JsonObject)Data("friendUpBonus"))
                ProgressCredit(kv.Key, ProgressInt(kv.Value));
            return CurrentUser();
        }
    }
}
