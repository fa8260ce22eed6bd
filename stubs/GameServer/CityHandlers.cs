// Stand-in for the game server's city requests: the level that follows the experience (with the
// level's bonus, announced once and taken by receiveLevelUp) and the player's language.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        /// <summary>Reached levels whose bonus is not taken yet (level number as the key).</summary>
        private JsonObject PendingLevels
        {
            get
            {
                if (!(State.Data["pendingLevels"] is JsonObject)) State.Data["pendingLevels"] = new JsonObject();
                return (JsonObject)State.Data["pendingLevels"];
            }
        }

        private static int CityInt(JsonNode n)
        {
            if (n == null) return 0;
            int v;
            return int.TryParse(n is JsonValue ? n.ToString() : "", out v) ? v : 0;
        }

        /// <summary>
        /// The experience table "levels" (parameters): level n is reached at levels[n-1]. Each level the
        /// experience reaches is raised at once and announced in this answer only (a LevelUp event with the
        /// level's bonus from Data.levelBonus); the bonus waits for receiveLevelUp.
        /// </summary>
        private JsonArray LevelEvents()
        {
            var events = new JsonArray();
            int[] table = ((string)State.Data["parameters"]["levels"] ?? "").Split(',').Select(s => CityInt(JsonValue.Create(s.Trim()))).ToArray();
            int level = CityInt(State.User["level"]);
            int exp = CityInt(State.User["exp"]);
            while (level < table.Length && exp >= table[level])
            {
                level++;
                State.User["level"] = level;
                JsonNode bonus = Data("levelBonus")[level.ToString()] ?? new JsonObject();
                PendingLevels[level.ToString()] = bonus.DeepClone();
                events.Add(new JsonObject { ["class"] = "LevelUp", ["data"] = new JsonObject { ["level"] = level, ["bonus"] = bonus.DeepClone() } });
            }
            return events;
        }

        /// <summary>The bonus of a reached level (data: the level), paid once: silver, gold, tickets and max energy.</summary>
        public JsonObject receiveLevelUp(Call c)
        {
            string level = c.Data is JsonValue ? c.Value : c.Arg("level");
            var bonus = PendingLevels[level] as JsonObject;
            if (bonus == null) return Error(400, "no level bonus to take");
            PendingLevels.Remove(level);
            State.Silver += CityInt(bonus["moneyGame"]);
            State.Gold += CityInt(bonus["moneyReal"]);
            State.User["tickets"] = CityInt(State.User["tickets"]) + CityInt(bonus["tickets"]);
            State.User["maxEnergy"] = CityInt(State.User["maxEnergy"]) + CityInt(bonus["energy"]);
            return CurrentUser();
        }

        /// <summary>The player's language (one of Data.languages), named back at the next login.</summary>
        public JsonObject changeLanguage(Call c)
        {
            string id = c.Data is JsonValue ? c.Value : c.Arg("language");
            var offered = Data("languages") as JsonArray;
            if (offered == null || !offered.Any(l => (string)l == id)) return Error(400, "language not offered");
            State.User["language"] = id;
            return Ok(new JsonObject { ["language"] = id });
        }
    }
}
