/*
 * Player-made action that is either parsed from the server or predicted on the client. A
 * prediction sets id, message and score now, and FinishPrediction later copies the server's
 * results onto the same object.
 */
using SimpleJSON;

namespace ShowLogic {
    public abstract class TVShowPlayerAction : TVShowAction {
        protected TVShowPlayerAction(bool a_isCheatUsing) : base(a_isCheatUsing) {}

        public string id { get; private set; }
        public string playerMessage { get; private set; }
        public int scoreAdd { get; private set; }
        public string targetAnswer { get; private set; }
        public bool isPredicted { get; private set; }

        public override void Parse(JSONNode a_json) {
            base.Parse(a_json);
            JSONClass request = a_json["request"].AsObject;
            id = JsonUtils.GetValue(request, "id", null);
            playerMessage = JsonUtils.GetValue(request, "text", null);

            JSONClass answer = a_json["answer"].AsObject;
            if (JsonUtils.HasKey(answer, "score_add")) { scoreAdd = answer["score_add"].AsInt; }
            targetAnswer = JsonUtils.GetValue(answer, "text", null);
            isReady = true;
        }

        /// <summary>
        /// Keeps the predicted id and message but takes score, answer text, reuse flag, block id
        /// and readiness from the real action.
        /// </summary>
        public virtual void FinishPrediction(TVShowPlayerAction a_realAction) {
            isPredicted = false;


            scoreAdd = a_realAction.scoreAdd;
            targetAnswer = a_realAction.targetAnswer;
            canUseAgain = a_realAction.canUseAgain;
            blockID = a_realAction.blockID;
            isReady = a_realAction.isReady;

        }

        /// <summary>
        /// isReady is not set here, so a fresh predicted action stays not ready until
        /// FinishPrediction copies the real value.
        /// </summary>
        protected void StartPrediction(string a_id, string a_playerMessage, int a_scoreAdd) {
            isPredicted = true;
            id = a_id;
            playerMessage = a_playerMessage;
            scoreAdd = a_scoreAdd;
        }
    }
}
