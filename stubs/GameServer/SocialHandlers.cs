// Stand-in for the game server's social requests: friends who play (getUsers), help sent to a friend,
// invites and reminders, links followed, the win photo, video ad slots, local notification tracking, support tickets,
// the rate-us question and friends' messages in the inbox.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        /// <summary>A section of the player's social state (created on first use).</summary>
        private JsonObject SocialState(string key)
        {
            if (!(State.Data[key] is JsonObject)) State.Data[key] = new JsonObject();
            return (JsonObject)State.Data[key];
        }

        private static long SocialLong(JsonNode node)
        {
            long value;
            return node != null && long.TryParse(node.ToString(), out value) ? value : 0;
        }

        /// <summary>The game records of the players the server knows (data social.players), by social id.</summary>
        private JsonNode SocialPlayer(string socialId)
        {
            var players = State.Data["social"]["players"] as JsonArray ?? new JsonArray();
            return players.FirstOrDefault(p => (string)p["id"] == socialId);
        }

        /// <summary>Data: the social ids of the player's friends who have the game; body: the records of those who play.</summary>
        public JsonObject getUsers(Call c)
        {
            var ids = (c.Data as JsonArray ?? new JsonArray()).Select(i => i == null ? "" : i.ToString()).ToList();
            var body = new JsonArray();
            foreach (string id in ids.Distinct())
            {
                var player = SocialPlayer(id);
                if (player != null) body.Add(player.DeepClone());
            }
            return Ok(body);
        }

        /// <summary>
        /// Help to a friend (data {"id": social id, "skill": 1..3}): once a day per friend, kept as the
        /// "FriendHelp" event {"systemId", "skill"} the inbox reads.
        /// </summary>
        public JsonObject friendUp(Call c)
        {
            var friend = SocialPlayer(c.Arg("id"));
            int skill;
            if (friend == null) return Error(404, "not a player");
            if (!int.TryParse(c.Arg("skill"), out skill) || skill < 1 || skill > 3) return Error(400, "no such skill");
            var helped = SocialState("friendHelp");
            string key = friend["system_id"].ToString();
            if (helped[key] != null && SocialLong(helped[key]["day"]) == PlayerState.Now / 86400) return Error(400, "already helped today");
            helped[key] = new JsonObject { ["skill"] = skill, ["day"] = PlayerState.Now / 86400 };
            return CurrentUser();
        }

        private JsonArray SocialEvents()
        {
            var events = new JsonArray();
            long today = PlayerState.Now / 86400;
            foreach (var kv in SocialState("friendHelp"))
                if (SocialLong(kv.Value["day"]) == today)
                    events.Add(new JsonObject { ["class"] = "FriendHelp", ["data"] = new JsonObject { ["systemId"] = int.Parse(kv.Key), ["skill"] = SocialLong(kv.Value["skill"]) } });
            // Friends' messages in the inbox (social.inbox: { id, sender: system id, type, text }).
            foreach (var message in State.Data["social"]["inbox"] as JsonArray ?? new JsonArray())
                events.Add(new JsonObject { ["class"] = "Inbox", ["data"] = message.DeepClone() });
            // The rate-us question is asked while "rateUs.askAt" has come and the player has not answered for good.
            var rate = SocialState("rateUs");
            if (rate["askAt"] != null && (string)rate["status"] != "rate" && (string)rate["status"] != "dontShow" && SocialLong(rate["askAt"]) <= PlayerState.Now)
                events.Add(new JsonObject { ["class"] = "RateUs", ["data"] = new JsonObject() });
            return events;
        }

        /// <summary>A link the player followed (data: its address), kept in the player's state.</summary>
        public JsonObject taskGo2Url(Call c)
        {
            if (!(State.Data["followedUrls"] is JsonArray)) State.Data["followedUrls"] = new JsonArray();
            ((JsonArray)State.Data["followedUrls"]).Add(c.Value);
            return Ok();
        }

        /// <summary>Friends invited through the social network (data: their social ids); those already playing or invited are skipped.</summary>
        public JsonObject inviteFriendsSocial(Call c)
        {
            var ids = c.Data as JsonArray ?? new JsonArray(c.Data == null ? new JsonNode[0] : new[] { c.Data.DeepClone() });
            var invited = SocialState("invites");
            var added = new JsonArray();
            foreach (var node in ids)
            {
                string id = node == null ? "" : node.ToString();
                if (id == "" || SocialPlayer(id) != null || invited[id] != null) continue;
                invited[id] = PlayerState.Now;
                added.Add(id);
            }
            return Ok(new JsonObject { ["invited"] = added });
        }

        /// <summary>A reminder to a friend who plays (data: the friend's social id), once a day per friend.</summary>
        public JsonObject remindFriendReceiveBonus(Call c)
        {
            string id = c.Value != "" ? c.Value : c.Arg("id");
            if (SocialPlayer(id) == null) return Error(404, "not a player");
            var reminded = SocialState("reminders");
            if (reminded[id] != null && SocialLong(reminded[id]) == PlayerState.Now / 86400) return Error(400, "already reminded today");
            reminded[id] = PlayerState.Now / 86400;
            return Ok();
        }

        /// <summary>The win photo was posted: counted.</summary>
        public JsonObject publishWinPhoto(Call c)
        {
            var stats = SocialState("posts");
            stats["winPhotos"] = ((int?)stats["winPhotos"] ?? 0) + 1;
            return Ok();
        }

        /// <summary>An uploaded picture (data {"image": base64}) is kept and named by its url under images/.</summary>
        public JsonObject uploadImage(Call c)
        {
            string image = c.Arg("image");
            try { Convert.FromBase64String(image); } catch (FormatException) { return Error(400, "not an image"); }
            if (image == "") return Error(400, "not an image");
            var images = SocialState("images");
            string url = State.GameServerUrl.TrimEnd('/') + "/images/" + (images.Count + 1) + ".png";
            images[url] = image.Length;
            return Ok(new JsonObject { ["url"] = url });
        }

        // ---------------------------------------------------------------- video ads

        /// <summary>The video ad slots by zone: {"status": unavailable|available|showing|showed|confirmed, "limit": views left today}.</summary>
        private JsonObject SocialAds()
        {
            if (!(State.Data["videoAds"] is JsonObject)) State.Data["videoAds"] = new JsonObject();
            return (JsonObject)State.Data["videoAds"];
        }

        public JsonObject videoAdSlots(Call c)
        {
            return Ok(SocialAds().DeepClone());
        }

        /// <summary>An ad starts (data {"name": zone, "param"?}): only an available slot with views left.</summary>
        public JsonObject videoAdShowing(Call c)
        {
            var slot = SocialAds()[c.Arg("name")];
            if (slot == null || (string)slot["status"] != "available" || SocialLong(slot["limit"]) <= 0) return Error(400, "no ad slot");
            slot["status"] = "showing";
            return Ok();
        }

        /// <summary>The ad was watched (data {"name": zone}): one view of the limit is used.</summary>
        public JsonObject videoAdConfirm(Call c)
        {
            var slot = SocialAds()[c.Arg("name")];
            if (slot == null || (string)slot["status"] != "showing") return Error(400, "no ad showing");
            long limit = SocialLong(slot["limit"]) - 1;
            slot["limit"] = limit;
            slot["status"] = limit > 0 ? "available" : "unavailable";
            return Ok();
        }

        /// <summary>Ads that started but were never confirmed free their slots.</summary>
        public JsonObject videoAdReset(Call c)
        {
            foreach (var kv in SocialAds())
                if ((string)kv.Value["status"] == "showing")
                    kv.Value["status"] = SocialLong(kv.Value["limit"]) > 0 ? "available" : "unavailable";
            return Ok();
        }

        // ---------------------------------------------------------------- notifications, support, rate-us

        /// <summary>Local notifications the player clicked or saw (data {"clicked"?, "ids": "a,b"}), kept in order.</summary>
        public JsonObject trackNotifications(Call c)
        {
            if (!(State.Data["notificationsTracked"] is JsonArray)) State.Data["notificationsTracked"] = new JsonArray();
            ((JsonArray)State.Data["notificationsTracked"]).Add(new JsonObject { ["clicked"] = c.Arg("clicked"), ["ids"] = c.Arg("ids") });
            return Ok();
        }

        /// <summary>A support ticket (data {"category", "message", "email"}): the category is one of parameters.supportCategories and the message not empty.</summary>
        public JsonObject sendSupportTicket(Call c)
        {
            var categories = State.Data["parameters"]["supportCategories"] as JsonArray ?? new JsonArray();
            string category = c.Arg("category");
            if (!categories.Any(t => (t is JsonObject ? (string)t["id"] : t.ToString()) == category)) return Error(400, "no such category");
            if (c.Arg("message").Trim() == "") return Error(400, "empty message");
            if (!(State.Data["supportTickets"] is JsonArray)) State.Data["supportTickets"] = new JsonArray();
            ((JsonArray)State.Data["supportTickets"]).Add(c.Data.DeepClone());
            return Ok();
        }

        /// <summary>The rate-us answer (data {"status": later|dontShow|rate}): "later" asks again in three days.</summary>
        public JsonObject rateUs(Call c)
        {
            string status = c.Arg("status");
            if (status != "later" && status != "dontShow" && status != "rate") return Error(400, "unknown answer");
            var rate = SocialState("rateUs");
            rate["status"] = status;
            rate["askAt"] = PlayerState.Now + 3 * 86400;
            return Ok();
        }
    }
}
