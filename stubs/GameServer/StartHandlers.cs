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
            if (!State.Created) return new JsonObject { ["status"] = "new_user", ["body"] = new JsonObject() };
            return Ok(new JsonObject
            {
                ["user_id"] = (string)State.User["id"],
                ["is_tester"] = 0,
                ["language"] = (string)State.User["language"]
            });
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

        public JsonObject getCurrentUser(Call c)
        {
            return CurrentUser();
        }
    }
}
