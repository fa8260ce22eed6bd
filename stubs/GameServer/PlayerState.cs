// Stand-in for the game server's storage: one player's state in memory, seeded from player.json.
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class PlayerState
    {
        /// <summary>The whole seed file; "user" is the player's record as getCurrentUser returns it.</summary>
        public JsonObject Data { get; private set; }

        /// <summary>Reads player.json, then merges each data/*.json beside it (so areas can add to the same section).</summary>
        public static PlayerState Load(string file)
        {
            var state = new PlayerState { Data = (JsonObject)JsonNode.Parse(File.ReadAllText(file)) };
            string dir = Path.Combine(Path.GetDirectoryName(file), "data");
            string[] parts = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0];
            Array.Sort(parts, StringComparer.Ordinal);
            foreach (string part in parts)
                Merge(state.Data, (JsonObject)JsonNode.Parse(File.ReadAllText(part)));
            state.Created = state.Data["created"] != null && (bool)state.Data["created"];
            return state;
        }

        /// <summary>Objects merge key by key, arrays are joined (e.g. each area's shop "items"), other values replace.</summary>
        private static void Merge(JsonObject into, JsonObject from)
        {
            foreach (var kv in from)
            {
                var old = into[kv.Key];
                if (old is JsonObject && kv.Value is JsonObject)
                    Merge((JsonObject)old, (JsonObject)kv.Value);
                else if (old is JsonArray && kv.Value is JsonArray)
                    foreach (var item in (JsonArray)kv.Value)
                        ((JsonArray)old).Add(item == null ? null : item.DeepClone());
                else
                    into[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
            }
        }

        /// <summary>False until createUser: a new device gets the new-user answer.</summary>
        public bool Created;
        public string SessionId;
        public string Token;

        public string GameServerUrl { get { return (string)Data["gameServerUrl"]; } }
        public JsonObject User { get { return (JsonObject)Data["user"]; } }

        public int Silver
        {
            get { return (int)User["moneyGame"]; }
            set { User["moneyGame"] = value; }
        }

        public int Gold
        {
            get { return (int)User["moneyReal"]; }
            set { User["moneyReal"] = value; }
        }

        /// <summary>Seconds since the Unix epoch, the time unit of the server's timestamps.</summary>
        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
    }
}
