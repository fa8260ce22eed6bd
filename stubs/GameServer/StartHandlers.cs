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
            if (string.IsNullOrEmpty(token)) return Error(0, "invalid token");
            State.Token = token;
            // A new player logs in too; the start batch (getShop first) answers new_user until createUser.
            return Ok(new JsonObject
            {
                ["user_id"] = (string)State.User["id"],
                ["is_tester"] = 0,
                ["language"] = (string)State.User["language"]
            });
        }

        public JsonObject getAnonymousToken(Call c)
        {
            return Ok(new JsonObject { ["token"] = "anon-" + c.Arg("device_id") });
        }

        /// <summary>"virgin" until the social account has progress of its own (Data.socialAccount).</summary>
        public JsonObject getSocialAccountStatus(Call c)
        {
            var account = Data("socialAccount") as JsonObject;
            if (account == null) return Ok(new JsonObject { ["account_status"] = "virgin" });
            return Ok(new JsonObject { ["account_status"] = "account_has_progress", ["data"] = account.DeepClone() });
        }

        /// <summary>The anonymous player's progress moves to the social account.</summary>
        public JsonObject joinToVirginSocialAccount(Call c)
        {
            State.Token = c.Arg("social_token");
            return CurrentUser();
        }

        /// <summary>The anonymous player's progress goes on under the social account, replacing the account's own.</summary>
        public JsonObject joinToSocialAccountWithProgress(Call c)
        {
            State.Token = c.Arg("social_token");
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
            State.User["appearance"] = c.Data == null ? new JsonArray() : c.Data.DeepClone();
            return Ok();
        }

        public JsonObject createUser(Call c)
        {
            State.Created = true;
            var data = c.Data as JsonObject;
            if (data != null)
                foreach (var kv in data)
                    State.User[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
            return CurrentUser();
        }

        /// <summary>The bundle config: bundles can't exist here, so the list is empty.</summary>
        public JsonObject sysMetaInfoMobile(Call c)
        {
            return Ok(new JsonObject());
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
        public JsonObject getShop(Call c) { return Ok(Data("shop")); }
        public JsonObject getParameters(Call c) { return Ok(Data("parameters")); }
        public JsonObject getBots(Call c) { return Ok(Data("bots")); }
        public JsonObject getABTests(Call c) { return Ok(Data("abTests")); }
        public JsonObject getSkillImprovements(Call c) { return Ok(Data("skillImprovements")); }
        public JsonObject getNewVersion(Call c) { return Ok(Data("newVersion")); }
        public JsonObject getHelpContent(Call c) { return Ok(Data("helpContent")); }

        public JsonObject clearTriedItems(Call c)
        {
            State.User["triedItems"] = new JsonArray();
            return CurrentUser();
        }

        public JsonObject getCurrentUser(Call c)
        {
            return CurrentUser();
        }
    }
}
