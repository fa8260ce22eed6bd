/*
 * Action carrying the target's new skill values, read from answer.target_skills after the base
 * fields.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowChangeSkillAction : TVShowAction {
        public TVShowChangeSkillAction() : base(false) { }

        public int[] skills { get; private set; }
        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.ChangeSkills; } }

        public override void Parse(JSONNode a_json) {
            base.Parse(a_json);
            JSONNode skillsJson = a_json["answer"]["target_skills"];
            // The array length follows the JSON count, so an empty list gives an empty array.
            skills = new int[skillsJson.Count];
            for (int i = 0; i < skills.Length; i++) {
                skills[i] = skillsJson[i].AsInt;
            }
            isReady = true;
        }
    }
}
