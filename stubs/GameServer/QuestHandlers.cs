// Stand-in for the game server's quest and tutorial requests: the active quests with their tasks,
// a completed quest's reward, skipping a task for its price, and the tutorial's step reports.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        /// <summary>The quests the player has not been rewarded for (Data.quests), as Quests.ParseQuestData reads them.</summary>
        private JsonArray QuestList
        {
            get
            {
                if (!(State.Data["quests"] is JsonArray)) State.Data["quests"] = new JsonArray();
                return (JsonArray)State.Data["quests"];
            }
        }

        private JsonArray QuestUserList(string key)
        {
            if (!(State.User[key] is JsonArray)) State.User[key] = new JsonArray();
            return (JsonArray)State.User[key];
        }

        private static bool QuestTaskDone(JsonNode task) { return (string)task["complete"] == "1"; }

        private static bool QuestDone(JsonNode quest) { return quest["tasks"].AsArray().All(QuestTaskDone); }

        private JsonNode QuestById(int id)
        {
            return QuestList.FirstOrDefault(q => (int)q["id"] == id);
        }

        /// <summary>A QuestComplete event for each active quest whose tasks are all done, until its reward is taken.</summary>
        private JsonArray QuestEvents()
        {
            var events = new JsonArray();
            foreach (var quest in QuestList.Where(QuestDone))
                events.Add(new JsonObject { ["class"] = "QuestComplete", ["data"] = new JsonObject { ["quest_id"] = (int)quest["id"] } });
            return events;
        }

        /// <summary>
        /// The active quests. A timed quest ends at a fixed time (its seed "endIn" counted from the first
        /// listing): it is listed with the seconds left, and dropped once they have run out.
        /// </summary>
        public JsonObject getActiveQuests(Call c)
        {
            var list = new JsonArray();
            foreach (var quest in QuestList.ToList())
            {
                var copy = quest.DeepClone();
                if (quest["endIn"] != null)
                {
                    if (quest["endAt"] == null) quest["endAt"] = PlayerState.Now + long.Parse(quest["endIn"].ToJsonString());
                    long left = long.Parse(quest["endAt"].ToJsonString()) - PlayerState.Now;
                    if (left <= 0)
                    {
                        QuestList.Remove(quest);
                        continue;
                    }
                    copy["endIn"] = left;
                    copy.AsObject().Remove("endAt");
                }
                list.Add(copy);
            }
            return Ok(list);
        }

        /// <summary>A completed quest pays its bonuses once and leaves the list.</summary>
        public JsonObject receiveQuestBonus(Call c)
        {
            int id;
            JsonNode quest = int.TryParse(c.Value, out id) ? QuestById(id) : null;
            if (quest == null) return Error(404, "no such active quest");
            if (!QuestDone(quest)) return Error(400, "quest not completed");
            State.Silver += QuestBonus(quest, "bonus_silver");
            State.Gold += QuestBonus(quest, "bonus_gold");
            State.User["exp"] = (int)State.User["exp"] + QuestBonus(quest, "bonus_exp");
            State.User["tickets"] = (int)State.User["tickets"] + QuestBonus(quest, "bonus_tickets");
            QuestList.Remove(quest);
            return CurrentUser();
        }

        private static int QuestBonus(JsonNode quest, string key)
        {
            int value;
            return quest[key] != null && int.TryParse(quest[key].ToString(), out value) ? value : 0;
        }

        /// <summary>
        /// A task not yet done is done for its skip_cost in gold. The body is the gold left; the task's
        /// new state goes in extraData, and when it was the quest's last task the user record with its
        /// QuestComplete event follows as a getCurrentUser callback.
        /// </summary>
        public JsonObject skipTask(Call c)
        {
            int id;
            int.TryParse(c.Value, out id);
            JsonNode quest = QuestList.FirstOrDefault(q => q["tasks"].AsArray().Any(t => (int)t["id"] == id));
            if (quest == null) return Error(404, "no such task");
            JsonNode task = quest["tasks"].AsArray().First(t => (int)t["id"] == id);
            if (QuestTaskDone(task)) return Error(400, "task already complete");
            if (!Pay(0, (int)task["skip_cost"])) return Error(102, "insufficient gold");
            task["progress"] = (int)task["turns"];
            task["complete"] = "1";
            var extra = new JsonObject
            {
                ["tasks"] = new JsonArray(new JsonObject { ["id"] = id, ["progress"] = (int)task["turns"], ["turns"] = (int)task["turns"], ["complete"] = "1" })
            };
            if (QuestDone(quest))
                extra["callbacks"] = new JsonArray(new JsonObject { ["command"] = "getCurrentUser", ["result"] = CurrentUser() });
            var answer = Ok(State.Gold);
            answer["extraData"] = extra;
            return answer;
        }

        /// <summary>The quests whose window the player has opened, in order (Data.questsOpened).</summary>
        public JsonObject trackQuestOpen(Call c)
        {
            if (!(State.Data["questsOpened"] is JsonArray)) State.Data["questsOpened"] = new JsonArray();
            ((JsonArray)State.Data["questsOpened"]).Add(c.Value);
            return Ok();
        }

        /// <summary>The tutorial steps the player has passed, in order (user "tutorialSteps").</summary>
        public JsonObject tutorialStep(Call c)
        {
            QuestUserList("tutorialSteps").Add(c.Value);
            return Ok();
        }

        public JsonObject tutorialUseShop(Call c) { return TutorialUsed("shop"); }
        public JsonObject tutorialUseSalon(Call c) { return TutorialUsed("salon"); }

        /// <summary>The tutorial's shop or salon visit is kept once (user "tutorialUsed").</summary>
        private JsonObject TutorialUsed(string place)
        {
            var used = QuestUserList("tutorialUsed");
            if (!used.Any(u => (string)u == place)) used.Add(place);
            return CurrentUser();
        }

        /// <summary>The posted fields join the user record ("settings" is the client's saved settings object).</summary>
        public JsonObject updateUserData(Call c)
        {
            var data = c.Data as JsonObject;
            if (data != null)
                foreach (var kv in data)
                    State.User[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
            return CurrentUser();
        }
    }
}
