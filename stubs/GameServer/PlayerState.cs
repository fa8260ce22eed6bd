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

        /// <summary>Reads player.json, then each data/*.json beside it: their keys are added, and "user" keys join the user.</summary>
        public static PlayerState Load(string file)
        {
            var state = new PlayerState { Data = (JsonObject)JsonNode.Parse(File.ReadAllText(file)) };
            string dir = Path.Combine(Path.GetDirectoryName(file), "data");
            string[] parts = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0];
            Array.Sort(parts, StringComparer.Ordinal);
            foreach (string part in parts)
                foreach (var kv in (JsonObject)JsonNode.Parse(File.ReadAllText(part)))
                {
                    var target = kv.Key == "user" ? (JsonObject)kv.Value : new JsonObject { [kv.Key] = kv.Value.DeepClone() };
                    foreach (var field in target)
                        (kv.Key == "user" ? state.User : state.Data)[field.Key] = field.Value == null ? null : field.Value.DeepClone();
                }
            state.Created = state.Data["created"] != null && (bool)state.Data["created"];
            return state;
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
