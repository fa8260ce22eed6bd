/*
 * Cheat action with a power fraction. A prediction stores the client's power and precomputed
 * score, and the server's values replace both when the prediction finishes.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowPetardAction : TVShowPlayerAction {
        public TVShowPetardAction() : base(true) { }

        public float petardPower { get; private set; }

        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.UseCheat4; } }

        public override void Parse(JSONNode a_json) {
            base.Parse(a_json);
            petardPower = a_json["answer"]["petard_power"].AsFloat;
            isReady = true;
        }

        public void StartPrediction(string a_id, float a_petardPower, int a_scoreAdd) {
            StartPrediction(a_id, null, a_scoreAdd);
            petardPower = a_petardPower;
        }

        public override void FinishPrediction(TVShowPlayerAction a_realAction) {
            // Base copies the server score first, then the server power overwrites the predicted
            // one.
            base.FinishPrediction(a_realAction);
            petardPower = (a_realAction as TVShowPetardAction).petardPower;
        }
    }
}
