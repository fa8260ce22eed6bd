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
            var tokens = (JsonArray)social["tokens"];
            string token = query["access_token"];
            bool known = false;
            foreach (var t in tokens) if ((string)t == token) known = true;
            if (!known)
                return Fail(5, "User authorization failed: invalid access_token");
            JsonNode response;
            switch (method)
            {
                case "users.get": response = social["me"].DeepClone(); break;
                case "apps.getFriendsList": response = social["friends"].DeepClone(); break;
                case "account.getAppPermissions": response = social["permissions"].DeepClone(); break;
                case "groups.isMember": response = social["groupMember"].DeepClone(); break;
                case "groups.join": social["groupMember"] = 1; response = 1; break;
                case "apps.sendRequest": response = 1; break;
                case "apps.deleteAppRequests": response = 1; break;
                default: return Fail(3, "Unknown method passed");
            }
            return new JsonObject { ["response"] = response }.ToJsonString();
        }

        private static string Fail(int code, string message)
        {
            return new JsonObject { ["error"] = new JsonObject { ["error_code"] = code, ["error_msg"] = message } }.ToJsonString();
        }
    }
}
