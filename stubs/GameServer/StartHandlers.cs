// Stand-in for the game server: session, login and character creation.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        public JsonObject startSession(Call c)
        {
            State.SessionId = Guid.NewGuid().ToString("N");
            return Ok(new JsonObject { ["session_id"] = State.SessionId });
        }

        public JsonObject login(Call c)
        {
            if (!c.HasSession) return Error(501, "session lost");
            string token = c.Arg("token");
            // A social network's token must be one its API knows (SocialApi); the anonymous network's is the server's own.
            if (string.IsNullOrEmpty(token) || (c.Arg("social_network") != "anonymous" && !SocialApi.Knows(State, token)))
                return Error(0, "invalid token");
            State.Token = token;
            // A new player logs in too; the start batch answers new_user for the player's own data until createUser.
            return Ok(new JsonObject
            {
                ["user_id"] = (string)State.User["id"],
                ["is_tester"] = 0,
                ["language"] = (string)State.User["language"]
            });
        }

        /// <summary>A token per device; a device in Data.bannedDevices is refused.</summary>
        public JsonObject getAnonymousToken(Call c)
        {
            var banned = State.Data["bannedDevices"] as JsonArray;
            if (banned != null)
                foreach (var d in banned)
                    if ((string)d == c.Arg("device_id")) return Error(403, "device banned");
            return Ok(new JsonObject { ["token"] = "anon-" + c.Arg("device_id") });
        }

        /// <summary>"virgin" until the social account has progress of its own (Data.socialAccount).</summary>
        public JsonObject getSocialAccountStatus(Call c)
        {
            var account = State.Data["socialAccount"] as JsonObject;
            if (account == null) return Ok(new JsonObject { ["account_status"] = "virgin" });
            return Ok(new JsonObject { ["account_status"] = "account_has_progress", ["data"] = account.DeepClone() });
        }

        /// <summary>The anonymous player's progress moves to the social account.</summary>
        public JsonObject joinToVirginSocialAccount(Call c)
        {
            State.Token = c.Arg("social_token");
            Register(c);
            return CurrentUser();
        }

        /// <summary>The anonymous player's progress goes on under the social account, replacing the account's own.</summary>
        public JsonObject joinToSocialAccountWithProgress(Call c)
        {
            State.Token = c.Arg("social_token");
            Register(c);
            State.Data.Remove("socialAccount");
            return CurrentUser();
        }

        /// <summary>The social account's progress replaces the anonymous player's.</summary>
        public JsonObject clearHermitProgress(Call c)
        {
            var account = Data("socialAccount") as JsonObject;
            if (account != null && account["player_data"] is JsonObject)
                foreach (var kv in (JsonObject)account["player_data"])
                    State.User[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
            State.Data.Remove("socialAccount");
            return Ok();
        }

        public JsonObject setStartUserAppearance(Call c)
        {
            // {"items": [ids]}: the look worn, as "appearance" keeps it.
            var items = (c.Data as JsonObject)?["items"] as JsonArray;
            State.User["appearance"] = items == null ? new JsonArray() : items.DeepClone();
            return Ok();
        }

        public JsonObject createUser(Call c)
        {
            State.Created = true;
            Register(c);
            return CurrentUser();
        }

        /// <summary>The registration data (UserToRegister.GetRegisterData) into the user record's fields (Player.Parse).</summary>
        private void Register(Call c)
        {
            string[,] fields = { { "first_name", "nameFirst" }, { "last_name", "nameLast" }, { "photo_url", "avatar" },
                { "sex", "sex" }, { "email", "email" }, { "birthday", "birthday" }, { "social_id", "social_id" } };
            for (int i = 0; i < fields.GetLength(0); i++)
                if (c.Arg(fields[i, 0]) != "") State.User[fields[i, 1]] = c.Arg(fields[i, 0]);
        }

        /// <summary>The bundle config: the text configs the seed data ships (ShopHandlers.BundleMetas).</summary>
        public JsonObject sysMetaInfoMobile(Call c)
        {
            return Ok(BundleMetas());
        }

        /// <summary>Client reports and tracking: kept in the log the server prints.</summary>
        public JsonObject sysClientError(Call c) { return Logged(c); }
        public JsonObject sysExceptionClient(Call c) { return Logged(c); }
        public JsonObject trackEvent(Call c) { return Logged(c); }
        public JsonObject trackClientEvent(Call c) { return Logged(c); }
        public JsonObject statisticEvent(Call c) { return Logged(c); }

        private JsonObject Logged(Call c)
        {
            Console.WriteLine("[GameServer] " + c.Name + " " + (c.Data == null ? "" : c.Data.ToJsonString()));
            return Ok();
        }

        // The start batch's catalogue requests answer their section of the seed file.
        public JsonObject getParameters(Call c) { return Ok(Data("parameters")); }
        public JsonObject getBots(Call c) { return Ok(Data("bots")); }
        public JsonObject getABTests(Call c) { return Ok(Data("abTests")); }
        public JsonObject getSkillImprovements(Call c) { return Ok(Data("skillImprovements")); }
        /// <summary>Update info only when the seed names a new version; the client reads any object as one.</summary>
        public JsonObject getNewVersion(Call c)
        {
            return State.Data["newVersion"] == null ? Ok(JsonValue.Create(false)) : Ok(Data("newVersion"));
        }
        public JsonObject getHelpContent(Call c) { return Ok(Data("helpContent")); }

        // videoAdSlots, videoAdReset, getUsers (also in the start batch): SocialHandlers.cs.

        public JsonObject getCurrentUser(Call c)
        {
            return CurrentUser();
        }
    }
}
