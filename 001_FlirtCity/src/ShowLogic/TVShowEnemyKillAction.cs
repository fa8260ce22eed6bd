/*
 * Cheat action naming a victim id, which only the server supplies, so a prediction starts with no
 * message, no score and no victim.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowEnemyKillAction : TVShowPlayerAction {
        public TVShowEnemyKillAction() : base(true) { }

        public string victimID { get; private set; }

        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.UseCheat3; } }

        public override void Parse(JSONNode a_json) {
            base.Parse(a_json);
            victimID = (string)a_json["answer"]["victimId"];
            isReady = true;
        }

        public void StartPrediction(string a_id) {
            StartPrediction(a_id, null, 0);
        }

        public override void FinishPrediction(TVShowPlayerAction a_realAction) {
            // The victim id comes from the real server action; the cast expects that action to be
            // of this same type.
            victimID = (a_realAction as TVShowEnemyKillAction).victimID;
            base.FinishPrediction(a_realAction);
        }
    }
}
