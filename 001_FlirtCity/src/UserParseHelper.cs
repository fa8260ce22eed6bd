/*
 * Fills caller-owned dictionaries from JSON objects whose keys are integer strings. Both methods
 * clear the dictionary first, so a null object leaves it empty, and a non-numeric key makes
 * int.Parse throw.
 */
using System.Collections.Generic;
using SimpleJSON;

public class UserParseHelper
{
    public static void parseIntDictionaryData(Dictionary<int, int> dict, JSONClass json)
    {
        dict.Clear();

        if (json == null) return;

        foreach (KeyValuePair<string, JSONNode> it in json)
            dict[int.Parse(it.Key)] = it.Value.AsInt;
    }

    public static void parseSetDictionaryData(Dictionary<int, List<User.setBuff_t>> dict, JSONClass json)
    {
        dict.Clear();

        if (json == null) return;

        foreach (KeyValuePair<string, JSONNode> it in json)    // 4 Вид предметов
        {
            JSONClass set = it.Value.AsObject;
            // One list per outer key collects every bonus of every skill, in JSON order.
            List<User.setBuff_t> buffes = new List<User.setBuff_t>();
            foreach (KeyValuePair<string, JSONNode> _it in set)    // По скиллам
            {
                // Keys other than the five bonus names keep -1, and their entries are still added
                // with that id.
                int skillId = -1;
                switch (_it.Key)
                {
                    case "skill1Bonus":
                        skillId = 0;
                        break;

                    case "skill2Bonus":
                        skillId = 1;
                        break;

                    case "skill3Bonus":
                        skillId = 2;
                        break;

                    case "energyBonus":
                        skillId = 3;
                        break;

                    case "expBonus":
                        skillId = 4;
                        break;

                }

                // Each property name inside a bonus is the id of the item giving it, which is
                // parsed into sourceItemId.
                JSONClass skillbonus = _it.Value.AsObject;
                foreach (KeyValuePair<string, JSONNode> __it in skillbonus)    // Частные бонусы от каждого предмета
                {
                    User.setBuff_t buff;
                    buff = new User.setBuff_t();
                    buff.skillId = skillId;
                    buff.sourceItemId = int.Parse(__it.Key);
                    buff.val = __it.Value;

                    buffes.Add(buff);
                }
            }

            dict[int.Parse(it.Key)] = buffes;
        }
    }
}
