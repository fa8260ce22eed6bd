/*
 * Turns one server action record into an action object: the request's actionType string picks the
 * class, and the new action then parses the whole record.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowActionFactory {
        protected const string TYPE_USE_SKILL = "use_skill";

        public ITVShowAction Create(JSONNode a_json) {
            TVShowAction action = null;
            action = CreateByType((string)a_json["request"]["actionType"]);

            if (action != null) { action.Parse(a_json); }
            return action;
        }

        /// <summary>
        /// Derived factories can override this to map more types. An unrecognised type returns
        /// null, and Create then skips Parse and returns null too.
        /// </summary>
        protected virtual TVShowAction CreateByType(string actionType) {
            switch (actionType) {
                case "set_target_skills": return new TVShowChangeSkillAction();
                case "set_turn": return new TVShowChangeTurnAction();
                case TYPE_USE_SKILL: return new TVShowUseSkillAction();
                case "use_score_add": return new TVShowScoreAddAction();
                case "use_score_increase": return new TVShowScoreIncreaseAction();
                case "use_enemy_kill": return new TVShowEnemyKillAction();
                case "use_petard": return new TVShowPetardAction();
            }

            return null;
        }
    }
}
