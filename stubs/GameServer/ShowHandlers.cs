// Stand-in for the game server's TV show: rivals offered from the players of data/show.json, the show's
// turns scored from the players' skills, the target's taste and the cheats used, a winner and its reward.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class GameHandlers
    {
        /// <summary>A rival offered for the show type: the player record and what winning it brings.</summary>
        private class ShowOffer
        {
            public JsonObject Player;
            public int Silver;
            public int Exp;
        }

        /// <summary>The running show: seats (the user first), scores, the round, the target and the reward.</summary>
        private class ShowGame
        {
            public int Type;
            public ShowOffer Target;
            public List<JsonObject> Seats = new List<JsonObject>();
            public int[] Scores;
            public bool[] Out;
            public int[] BonusPercent;
            public int Round = 1;
            public HashSet<int> UsedCheats = new HashSet<int>();
            public bool Finished;
            public bool Rewarded;
            public bool Won;
            public int RewardSilver;
            public int RewardExp;
        }

        // The client's codes (RequestErrorHandler): energy short, no show running.
        private const int ErrNoEnergy = 104, ErrShowNotFound = 701;

        private readonly List<ShowOffer> mShowOffers = new List<ShowOffer>();
        private ShowGame mShow;

        public JsonObject getShowTargets(Call c)
        {
            int type = ShowTypeOf(c.Value);
            if (type < 1) return Error(ErrRefused, "unknown show type");
            var me = State.User;
            int level = IntOf(me["level"]);
            bool male = (string)me["sex"] == "m";
            // The players of the other sex closest to the user's level, easiest (lowest skills) first.
            var pool = ShowPlayers().Where(p => ((string)p["sex"] == "m") != male)
                .OrderBy(p => Math.Abs(IntOf(p["level"]) - level)).ThenBy(p => (string)p["id"], StringComparer.Ordinal)
                .Take(3).OrderBy(p => SkillSum(p)).ToList();
            mShowOffers.Clear();
            var answer = new JsonArray();
            for (int i = 0; i < pool.Count; i++)
                answer.Add(Offer(pool[i], type, i, mShowOffers));
            return Ok(answer);
        }

        /// <summary>Friends (data show.friends) of the other sex, offered at the hardest difficulty.</summary>
        public JsonObject getShowFriendTargets(Call c)
        {
            int type = ShowTypeOf(c.Value);
            if (type < 1) return Error(ErrRefused, "unknown show type");
            bool male = (string)State.User["sex"] == "m";
            var friends = (ShowData()["friends"] as JsonArray ?? new JsonArray()).Select(f => (string)f).ToList();
            var answer = new JsonArray();
            foreach (var p in ShowPlayers().Where(p => friends.Contains((string)p["id"]) && ((string)p["sex"] == "m") != male))
                answer.Add(Offer(p, type, 2, mShowOffers));
            return Ok(answer);
        }

        public JsonObject startShow(Call c)
        {
            int type = ShowTypeOf(c.Arg("type"));
            var offer = mShowOffers.FirstOrDefault(o => (string)o.Player["id"] == c.Arg("target"));
            if (type < 1 || offer == null) return Error(ErrNotFound, "no such target");
            if (IntOf(State.User["level"]) < ShowParam("showLevelsByType", type)) return Error(ErrRefused, "level too low");
            int cost = ShowParam("showEnergyCost", type), energy = Energy();
            if (energy < cost) return Error(ErrNoEnergy, "not enough energy");
            SetEnergy(energy - cost, (long)State.Data["energyTime"], EnergyPeriod);

            bool male = (string)State.User["sex"] == "m";
            int level = IntOf(State.User["level"]);
            var show = new ShowGame { Type = type, Target = offer };
            show.Seats.Add(State.User);
            // Two rivals of the user's sex, closest in level.
            show.Seats.AddRange(ShowPlayers().Where(p => ((string)p["sex"] == "m") == male)
                .OrderBy(p => Math.Abs(IntOf(p["level"]) - level)).ThenBy(p => (string)p["id"], StringComparer.Ordinal).Take(2));
            show.Scores = new int[show.Seats.Count];
            show.Out = new bool[show.Seats.Count];
            show.BonusPercent = new int[show.Seats.Count];
            mShow = show;

            var body = new JsonObject
            {
                ["energy"] = State.User["energy"].DeepClone(),
                ["messages"] = ShowData()[type == 5 ? "quiz" : "messages"].DeepClone(),
                ["opponents"] = new JsonArray(show.Seats.Select(s => (JsonNode)s.DeepClone()).ToArray()),
                ["actions"] = new JsonArray(
                    new JsonObject
                    {
                        ["request"] = new JsonObject { ["actionType"] = "set_target_skills" },
                        ["answer"] = new JsonObject { ["target_skills"] = Skills(offer.Player).DeepClone() }
                    })
            };
            return Ok(body);
        }

        /// <summary>The user's turn: a skill id, or in the quiz "-" and the chosen phrase; the rivals answer.</summary>
        public JsonObject getShowTurn(Call c)
        {
            if (mShow == null || mShow.Finished) return Error(ErrShowNotFound, "no active show");
            string value = c.Value;
            var actions = new JsonArray();
            if (mShow.Type == 5)
            {
                if (!value.StartsWith("-")) return Error(ErrRefused, "quiz turn needs a phrase");
                int skill = QuizSkillOf(value.Substring(1));
                if (skill < 1) return Error(ErrRefused, "unknown phrase");
                actions.Add(QuizAction(0, skill, value.Substring(1)));
            }
            else
            {
                int skill;
                if (!int.TryParse(value, out skill) || skill < 1 || skill > 3) return Error(ErrRefused, "unknown skill");
                actions.Add(SkillAction(0, skill));
            }
            PlayRivalsAndTurn(actions);
            return Ok(TurnBody(actions));
        }

        /// <summary>A cheat (super action) used by the user, bought first when "buy" is 1; each cheat once a show.</summary>
        public JsonObject superAction(Call c)
        {
            if (mShow == null || mShow.Finished) return Error(ErrShowNotFound, "no active show");
            int id;
            int.TryParse(c.Arg("id"), out id);
            var cheat = ShopItems().FirstOrDefault(i => IntOf(i["id"]) == id && (string)i["type"] == "super_actions");
            if (cheat == null) return Error(ErrNotFound, "unknown cheat");
            if (mShow.UsedCheats.Contains(id)) return Error(ErrRefused, "cheat already used");
            var effects = cheat["effects"] as JsonObject ?? new JsonObject();
            string effect = effects.Select(e => e.Key).FirstOrDefault() ?? "";
            string effectValue = effect == "" ? "" : effects[effect].ToString();
            int percent = LeadingInt(effectValue);
            if (effect != "score" && effect != "petard" && (effect != "kill" || Enumerable.Range(1, mShow.Seats.Count - 1).All(i => mShow.Out[i])))
                return Error(ErrRefused, "cheat has no effect here");
            if (c.Arg("buy") == "1")
            {
                var unpaid = PayFor(cheat);
                if (unpaid != null) return unpaid;
            }
            else if (Stored(id.ToString()) < 1)
                return Error(ErrRefused, "cheat not in store");
            else
                AddToStore(id.ToString(), -1);
            mShow.UsedCheats.Add(id);

            var answer = new JsonObject { ["canUseAgain"] = false };
            string actionType;
            switch (effect)
            {
                case "score":
                    if (effectValue.Contains("%"))
                    {
                        // A percentage raises the user's next skill (or petard).
                        actionType = "use_score_increase";
                        mShow.BonusPercent[0] += percent;
                        answer["score_add"] = 0;
                    }
                    else
                    {
                        actionType = "use_score_add";
                        mShow.Scores[0] += percent;
                        answer["score_add"] = percent;
                    }
                    break;
                case "kill":
                {
                    // The leading rival still in the show is out, and its score is gone.
                    actionType = "use_enemy_kill";
                    int victim = -1;
                    for (int i = 1; i < mShow.Seats.Count; i++)
                        if (!mShow.Out[i] && (victim < 0 || mShow.Scores[i] > mShow.Scores[victim])) victim = i;
                    mShow.Out[victim] = true;
                    mShow.Scores[victim] = 0;
                    answer["victimId"] = (string)mShow.Seats[victim]["id"];
                    break;
                }
                case "petard":
                {
                    // Every other player loses the share; the user gains what they lost.
                    actionType = "use_petard";
                    float power = percent / 100f;
                    int gain = 0;
                    for (int i = 1; i < mShow.Seats.Count; i++)
                    {
                        int loss = (int)(mShow.Scores[i] * power);
                        mShow.Scores[i] -= loss;
                        gain += loss;
                    }
                    gain = WithBonus(0, gain);
                    mShow.Scores[0] += gain;
                    answer["petard_power"] = power;
                    answer["score_add"] = gain;
                    break;
                }
                default:
                    return Error(ErrRefused, "cheat has no effect here");
            }
            var action = new JsonObject
            {
                ["request"] = new JsonObject { ["actionType"] = actionType, ["id"] = (string)State.User["id"], ["value"] = id },
                ["answer"] = answer
            };
            return Ok(new JsonObject { ["actions"] = new JsonArray(action) });
        }

        /// <summary>The rest of the show is played out at once (each player plays its best skill); it costs nothing.</summary>
        public JsonObject speedUpShow(Call c)
        {
            if (mShow == null || mShow.Finished) return Error(ErrShowNotFound, "no active show");
            var actions = new JsonArray();
            while (!mShow.Finished)
            {
                if (mShow.Type == 5)
                {
                    int skill = BestSkill(0);
                    var phrases = QuizPhrases(skill, mShow.Round);
                    string best = phrases.OrderByDescending(p => PhrasePoints(0, skill, p)).First();
                    actions.Add(QuizAction(0, skill, best));
                }
                else
                    actions.Add(SkillAction(0, BestSkill(0)));
                PlayRivalsAndTurn(actions);
            }
            return Ok(TurnBody(actions));
        }

        /// <summary>Credits the finished show's reward once: the reward the server counted, not the one the client names
        /// (the client doubles it after an ad, and no ad network has an ad here).</summary>
        public JsonObject receiveShowBonus(Call c)
        {
            if (mShow == null || !mShow.Finished || mShow.Rewarded) return Error(ErrShowNotFound, "no show reward");
            mShow.Rewarded = true;
            State.Silver += mShow.RewardSilver;
            State.User["exp"] = IntOf(State.User["exp"]) + mShow.RewardExp;
            State.User["show_count"] = IntOf(State.User["show_count"]) + 1;
            if (mShow.Won) State.User["win_count"] = IntOf(State.User["win_count"]) + 1;
            return CurrentUser();
        }

        /// <summary>The show room's sets of the user's sex tried on: each set's items take the place of the worn items of
        /// their types; the skills, energy and price with the set.</summary>
        public JsonObject setsTry(Call c)
        {
            bool male = (string)State.User["sex"] == "m";
            var shop = ShopItems();
            var body = new JsonObject();
            foreach (var set in shop.Where(i => IntOf(i["set"]) > 0 && ((string)i["sex"] == "m") == male).GroupBy(i => IntOf(i["set"])))
            {
                var types = set.Select(i => (string)i["type"]).ToList();
                var worn = (State.User["appearance"] as JsonArray ?? new JsonArray()).Select(IntOf)
                    .Select(id => shop.FirstOrDefault(i => IntOf(i["id"]) == id) ?? new JsonObject { ["id"] = id }).ToList();
                var taken = worn.Where(i => types.Contains((string)i["type"])).ToList();
                var skills = Skills(State.User);
                int energy = IntOf(State.User["maxEnergy"]), silver = 0, gold = 0;
                foreach (var item in set.Concat(taken))
                {
                    int sign = taken.Contains(item) ? -1 : 1;
                    for (int k = 0; k < 3; k++) skills[k] = IntOf(skills[k]) + sign * IntOf(item["skill" + (k + 1) + "Bonus"]);
                    energy += sign * IntOf(item["energyBonus"]);
                    if (sign > 0) { silver += IntOf(item["priceIngame"]); gold += IntOf(item["priceReal"]); }
                }
                body[set.Key.ToString()] = new JsonObject
                {
                    ["new_appearance"] = new JsonArray(worn.Except(taken).Concat(set).Select(i => (JsonNode)IntOf(i["id"])).ToArray()),
                    ["new_skills"] = skills,
                    ["new_maxEnergy"] = energy,
                    ["new_profitBonus"] = 100,
                    ["ingame_cost"] = silver,
                    ["outgame_cost"] = gold
                };
            }
            return Ok(body);
        }

        // ---- rules ----

        private JsonObject Offer(JsonObject player, int type, int difficulty, List<ShowOffer> offers)
        {
            // A harder target and a richer show type pay more.
            float bonus = ShowParamFloat("showBonusesByType", type, 1f);
            var offer = new ShowOffer
            {
                Player = player,
                Silver = (int)Math.Round((20 + 10 * IntOf(player["level"])) * (1 + 0.5f * difficulty) * bonus * ShowParamFloat("showWinMoneyCoeff", 0, 2f) / 2f),
                Exp = ShowParam("showWinExp", 0) * (difficulty + 1)
            };
            offers.RemoveAll(o => (string)o.Player["id"] == (string)player["id"]);
            offers.Add(offer);
            return new JsonObject
            {
                ["user"] = player.DeepClone(),
                ["profit"] = new JsonObject { ["silver"] = offer.Silver, ["exp"] = offer.Exp }
            };
        }

        /// <summary>Points of a skill: the player's skill weighted by how much the target likes that skill.</summary>
        private int SkillPoints(int seat, int skill)
        {
            var target = Skills(mShow.Target.Player);
            int max = Math.Max(1, Enumerable.Range(0, 3).Max(k => IntOf(target[k])));
            int own = IntOf(Skills(mShow.Seats[seat])[skill - 1]);
            return Math.Max(1, (int)Math.Ceiling(own * (double)IntOf(target[skill - 1]) / max));
        }

        private int BestSkill(int seat)
        {
            int best = 1;
            for (int s = 2; s <= 3; s++)
                if (SkillPoints(seat, s) > SkillPoints(seat, best)) best = s;
            return best;
        }

        /// <summary>A percentage bonus from a cheat raises the next points and is used up.</summary>
        private int WithBonus(int seat, int points)
        {
            points += points * mShow.BonusPercent[seat] / 100;
            mShow.BonusPercent[seat] = 0;
            return points;
        }

        private JsonObject SkillAction(int seat, int skill)
        {
            int points = WithBonus(seat, SkillPoints(seat, skill));
            mShow.Scores[seat] += points;
            var texts = ShowData()["messages"][skill.ToString()] as JsonArray;
            string text = texts != null && texts.Count > 0 ? (string)texts[Math.Min(mShow.Round, texts.Count) - 1] : "";
            return new JsonObject
            {
                ["request"] = new JsonObject { ["actionType"] = "use_skill", ["id"] = (string)mShow.Seats[seat]["id"], ["text"] = text, ["value"] = skill },
                ["answer"] = new JsonObject { ["score_add"] = points, ["text"] = Answer(points) }
            };
        }

        private JsonObject QuizAction(int seat, int skill, string phrase)
        {
            var choices = new JsonObject();
            foreach (var p in QuizPhrases(skill, mShow.Round)) choices[p] = PhrasePoints(seat, skill, p);
            int points = WithBonus(seat, IntOf(choices[phrase]));
            mShow.Scores[seat] += points;
            var text = ShowData()["quiz"][skill.ToString()][mShow.Round - 1][phrase];
            return new JsonObject
            {
                ["request"] = new JsonObject { ["actionType"] = "use_skill", ["id"] = (string)mShow.Seats[seat]["id"], ["text"] = text == null ? "" : (string)text, ["value"] = skill, ["choices"] = choices },
                ["answer"] = new JsonObject { ["score_add"] = points, ["text"] = Answer(points) }
            };
        }

        /// <summary>A phrase earns the skill's points times its weight (data show.quizWeights, 1..3) over 3.</summary>
        private int PhrasePoints(int seat, int skill, string phrase)
        {
            int weight = IntOf(ShowData()["quizWeights"][phrase]);
            return Math.Max(1, SkillPoints(seat, skill) * weight / 3);
        }

        private List<string> QuizPhrases(int skill, int round)
        {
            var rounds = ShowData()["quiz"][skill.ToString()] as JsonArray;
            var phrases = rounds == null || rounds.Count < round ? null : rounds[round - 1] as JsonObject;
            return phrases == null ? new List<string>() : phrases.Select(p => p.Key).ToList();
        }

        private int QuizSkillOf(string phrase)
        {
            for (int s = 1; s <= 3; s++)
                if (QuizPhrases(s, mShow.Round).Contains(phrase)) return s;
            return 0;
        }

        /// <summary>The rivals still in play answer the user's move; after the last round the show ends.</summary>
        private void PlayRivalsAndTurn(JsonArray actions)
        {
            for (int i = 1; i < mShow.Seats.Count; i++)
            {
                if (mShow.Out[i]) continue;
                int skill = BestSkill(i);
                if (mShow.Type == 5)
                {
                    var phrases = QuizPhrases(skill, mShow.Round);
                    // A rival picks the phrases in turn, not always the best one.
                    actions.Add(QuizAction(i, skill, phrases[(mShow.Round + i) % phrases.Count]));
                }
                else
                    actions.Add(SkillAction(i, skill));
            }
            if (mShow.Round >= ShowParam("showTurns", 0))
            {
                mShow.Finished = true;
                return;
            }
            mShow.Round++;
            actions.Add(new JsonObject { ["request"] = new JsonObject { ["actionType"] = "set_turn" }, ["answer"] = mShow.Round });
        }

        private JsonObject TurnBody(JsonArray actions)
        {
            var body = new JsonObject { ["actions"] = actions };
            if (!mShow.Finished) return body;
            // The highest score wins; a tie goes to the seat that played first.
            int winner = 0;
            for (int i = 1; i < mShow.Scores.Length; i++)
                if (mShow.Scores[i] > mShow.Scores[winner]) winner = i;
            mShow.Won = winner == 0;
            mShow.RewardSilver = mShow.Won ? mShow.Target.Silver : 0;
            mShow.RewardExp = mShow.Won ? mShow.Target.Exp : Math.Max(1, mShow.Target.Exp / 4);
            body["final"] = new JsonObject
            {
                ["winner"] = (string)mShow.Seats[winner]["id"],
                ["addExp"] = mShow.RewardExp,
                ["addMoney"] = mShow.RewardSilver,
                ["scores"] = new JsonArray(Enumerable.Range(0, mShow.Seats.Count).Select(i =>
                    (JsonNode)new JsonObject { ["id"] = (string)mShow.Seats[i]["id"], ["score"] = mShow.Scores[i] }).ToArray()),
                ["dropItems"] = new JsonArray()
            };
            return body;
        }

        private string Answer(int points)
        {
            var answers = ShowData()["answers"] as JsonArray;
            if (answers == null || answers.Count == 0) return "";
            int max = 3 * Math.Max(1, Enumerable.Range(0, 3).Max(k => IntOf(Skills(mShow.Target.Player)[k])));
            return (string)answers[Math.Min(answers.Count - 1, points * answers.Count / max)];
        }

        private JsonObject ShowData() { return Data("show") as JsonObject ?? new JsonObject(); }

        private IEnumerable<JsonObject> ShowPlayers()
        {
            return (ShowData()["players"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        private List<JsonObject> ShopItems()
        {
            return (Data("shop")["items"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToList();
        }

        private static JsonArray Skills(JsonObject player)
        {
            var skills = player["skills"] as JsonArray ?? new JsonArray(0, 0, 0);
            var add = player["skillsAdd"] as JsonArray;
            var total = new JsonArray();
            for (int k = 0; k < 3; k++)
                total.Add(IntOf(k < skills.Count ? skills[k] : null) + (add != null && k < add.Count ? IntOf(add[k]) : 0));
            return total;
        }

        private static int SkillSum(JsonObject player)
        {
            return Skills(player).Sum(s => IntOf(s));
        }

        /// <summary>A game parameter for a show type (1-based; 0 for a plain value): parameters first, else data show.rules.</summary>
        private int ShowParam(string key, int type)
        {
            return (int)ShowParamFloat(key, type, 0f);
        }

        private float ShowParamFloat(string key, int type, float fallback)
        {
            var node = Data("parameters")[key] ?? ShowData()["rules"][key];
            if (node == null) return fallback;
            string text = node is JsonValue ? node.ToString() : node.ToJsonString().Trim('[', ']');
            string[] parts = text.Split(',');
            int index = type < 1 ? 0 : type - 1;
            float value;
            return index < parts.Length && float.TryParse(parts[index].Trim().Trim('"'), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private static int ShowTypeOf(string value)
        {
            int type;
            return int.TryParse(value, out type) && type >= 1 && type <= 5 ? type : 0;
        }

        private static int LeadingInt(string value)
        {
            int n = 0, i = 0;
            while (i < value.Length && char.IsDigit(value[i])) n = n * 10 + (value[i++] - '0');
            return n;
        }

        private static int IntOf(JsonNode node)
        {
            if (node == null) return 0;
            int n;
            return int.TryParse(node is JsonValue ? node.ToString() : "", out n) ? n : 0;
        }
    }
}
