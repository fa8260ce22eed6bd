// Stand-in for the social network's HTTP API (method/<name>?...&access_token=...): answers
// {"response": ...} or {"error": ...} as the plug-in's VKMockRequests parses it.
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class SocialApi
    {
        private readonly PlayerState mState;

        public SocialApi(PlayerState state)
        {
            mState = state;
        }

        public string Handle(string method, NameValueCollection query)
        {
            var social = (JsonObject)mState.Data["social"];
            if (!Knows(mState, query["access_token"]))
                return Fail(5, "User authorization failed: invalid access_token");
            JsonNode response;
            switch (method)
            {
                case "users.get": response = social["me"].DeepClone(); break;
                case "apps.getFriendsList": response = FriendsList(social, query); break;
                case "account.getAppPermissions": response = social["permissions"].DeepClone(); break;
                case "groups.isMember": response = IsMember(social, query["group_id"]) ? 1 : 0; break;
                case "groups.join": if (!IsMember(social, query["group_id"])) social["groups"].AsArray().Add(query["group_id"]); response = 1; break;
                case "apps.sendRequest": response = SendRequest(social, query); break;
                case "apps.deleteAppRequests": response = 1; break;
                default: return Fail(3, "Unknown method passed");
            }
            return new JsonObject { ["response"] = response }.ToJsonString();
        }

        /// <summary>Whether the token is one the social network gave (data social.tokens).</summary>
        public static bool Knows(PlayerState state, string token)
        {
            foreach (var t in (JsonArray)state.Data["social"]["tokens"]) if ((string)t == token) return true;
            return false;
        }

        /// <summary>The user's groups are the ids in data social.groups.</summary>
        private static bool IsMember(JsonObject social, string groupId)
        {
            foreach (var g in (JsonArray)social["groups"]) if ((string)g == groupId) return true;
            return false;
        }

        /// <summary>type=invite: the friends to invite (data social.inviteFriends, users with names and photos);
        /// else the friends who have the app, as bare ids unless extended=1.</summary>
        private static JsonNode FriendsList(JsonObject social, NameValueCollection query)
        {
            if (query["type"] == "invite" && social["inviteFriends"] != null)
                return social["inviteFriends"].DeepClone();
            var list = social["friends"].DeepClone();
            if (query["extended"] != "1" && list["items"] is JsonArray)
                for (int i = 0; i < list["items"].AsArray().Count; i++)
                    if (list["items"][i] is JsonObject) list["items"][i] = list["items"][i]["id"].DeepClone();
            return list;
        }

        /// <summary>An app request or invite to one user, kept in social.sentRequests; 1 = sent.</summary>
        private static JsonNode SendRequest(JsonObject social, NameValueCollection query)
        {
            if (string.IsNullOrEmpty(query["user_id"])) return 0;
            if (!(social["sentRequests"] is JsonArray)) social["sentRequests"] = new JsonArray();
            social["sentRequests"].AsArray().Add(new JsonObject { ["user_id"] = query["user_id"], ["type"] = query["type"], ["name"] = query["name"], ["key"] = query["key"] });
            return 1;
        }

        private static string Fail(int code, string message)
        {
            return new JsonObject { ["error"] = new JsonObject { ["error_code"] = code, ["error_msg"] = message } }.ToJsonString();
        }
    }
}
