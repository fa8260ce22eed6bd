/*
 * Action using a skill. Parsed ones read the skill from request.value, while predicted ones get
 * the skill, player id and round message from TVShowPredictions.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowUseSkillAction : TVShowPlayerAction {
        public TVShowUseSkillAction() : base(false) { }

        public int skill { get; private set; }

        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.UseSkill; } }

        public override void Parse(JSONNode a_json) {
            base.Parse(a_json);
            skill = a_json["request"]["value"].AsInt;
            isReady = true;
        }

        public void StartPrediction(int a_skill, string a_id, string a_playerMessage) {
            skill = a_skill;
            StartPrediction(a_id, a_playerMessage, 0);
        }
    }
}
