// Stand-in for the game server's handler.php: takes the posted array of {name, data} requests and
// answers one {status, body} item each, from and into the one player's state.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>One request of a batch: its data, the player's state and whether a session is set.</summary>
    public class Call
    {
        public string Name;
        public JsonNode Data;
        public PlayerState State;
        public bool HasSession;

        /// <summary>A value of the request's data object by key, as a string ("" when absent).</summary>
        public string Arg(string key)
        {
            var obj = Data as JsonObject;
            var v = obj == null ? null : obj[key];
            return v == null ? "" : (v is JsonValue ? v.ToString() : v.ToJsonString());
        }

        /// <summary>The request's single value (a request with one parameter sends it bare).</summary>
        public string Value { get { return Data is JsonValue ? Data.ToString() : ""; } }
    }

    /// <summary>
    /// Handlers are the public methods of this partial class named as the request
    /// (RequestBehaviour.Requests), taking a Call and returning the answer item; one file a job.
    /// </summary>
    public partial class GameHandlers
    {
        // Requests that need no player: a new device may send them before createUser.
        private static readonly HashSet<string> sNoUserNeeded = new HashSet<string> {
            "startSession", "login", "getAnonymousToken", "createUser", "getSocialAccountStatus",
            "sysMetaInfoMobile", "trackEvent", "trackClientEvent", "statisticEvent", "sysClientError",
            "sysExceptionClient", "isSwearingText", "setStartUserAppearance", "socialConnectAnonimous",
            "getShop", "getParameters", "getBots"
        };

        // Each area's running things as events (private methods "JsonArray <Name>Events()", e.g. BuffEvents).
        private readonly List<Func<JsonArray>> mEventSources = new List<Func<JsonArray>>();

        private readonly Dictionary<string, Func<Call, JsonObject>> mHandlers = new Dictionary<string, Func<Call, JsonObject>>();

        public GameHandlers(PlayerState state)
        {
            State = state;
            foreach (var m in typeof(GameHandlers).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                var p = m.GetParameters();
                if (m.ReturnType == typeof(JsonObject) && p.Length == 1 && p[0].ParameterType == typeof(Call))
                    mHandlers[m.Name] = (Func<Call, JsonObject>)m.CreateDelegate(typeof(Func<Call, JsonObject>), this);
            }
            foreach (var m in typeof(GameHandlers).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                if (m.Name.EndsWith("Events") && m.ReturnType == typeof(JsonArray) && m.GetParameters().Length == 0)
                    mEventSources.Add((Func<JsonArray>)m.CreateDelegate(typeof(Func<JsonArray>), this));
        }

        public PlayerState State { get; private set; }

        /// <summary>Every request name the server has seen, in order (tests read it back).</summary>
        public List<string> Received = new List<string>();

        public string HandleBatch(string cmds, string body, string cookie)
        {
            JsonArray requests = null;
            try { requests = JsonNode.Parse(body) as JsonArray; } catch (Exception) { }
            var answers = new JsonArray();
            if (requests == null)
                return "invalid request";
            bool hasSession = !string.IsNullOrEmpty(cookie) && cookie.Contains("SID=" + State.SessionId) && State.SessionId != null;
            foreach (var r in requests)
            {
                var call = new Call { Name = (string)r["name"], Data = r["data"] == null ? null : r["data"].DeepClone(), State = State, HasSession = hasSession };
                Received.Add(call.Name);
                Func<Call, JsonObject> handler;
                // Data.maintenance set: the server is under maintenance and refuses each request (510).
                if (State.Data["maintenance"] != null)
                    answers.Add(Error(510, "server maintenance"));
                else if (!State.Created && !sNoUserNeeded.Contains(call.Name ?? ""))
                    answers.Add(new JsonObject { ["status"] = "new_user", ["body"] = new JsonObject() });
                else if (!mHandlers.TryGetValue(call.Name ?? "", out handler))
                    answers.Add(Error(404, "unknown request " + call.Name));
                else
                    answers.Add(handler(call));
                if (call.Name == "startSession")
                    hasSession = true;
            }
            return answers.ToJsonString();
        }

        public static JsonObject Ok(JsonNode body = null)
        {
            return new JsonObject { ["status"] = "success", ["body"] = body ?? new JsonObject() };
        }

        /// <summary>The server's error form: status "error" with the code the client's RequestErrorHandler reads.</summary>
        public static JsonObject Error(int code, string message = "")
        {
            return new JsonObject { ["status"] = "error", ["body"] = new JsonObject { ["code"] = code, ["message"] = message } };
        }

        /// <summary>Takes a price from the player's money; false (and nothing taken) when it is short.</summary>
        public bool Pay(int silver, int gold)
        {
            if (State.Silver < silver || State.Gold < gold) return false;
            State.Silver -= silver;
            State.Gold -= gold;
            return true;
        }

        /// <summary>A section of the seed file (a copy), or an empty object.</summary>
        public JsonNode Data(string key)
        {
            var node = State.Data[key];
            return node == null ? new JsonObject() : node.DeepClone();
        }

        /// <summary>
        /// The answer to a request whose reply carries the whole user record, with the events of every
        /// area: the client rebuilds its crafts, buffs and house drops from each reply's events, so a
        /// reply carrying some events must carry them all.
        /// </summary>
        public JsonObject CurrentUser()
        {
            RefreshTriedData();
            var events = new JsonArray();
            foreach (var source in mEventSources)
                foreach (var e in source())
                    events.Add(e == null ? null : e.DeepClone());
            // The record after the events, which may change it (a level reached).
            var user = (JsonObject)State.User.DeepClone();
            user["events"] = events;
            return Ok(user);
        }
    }
}
