/*
 * Cheat action for a percentage score boost; its prediction starts at zero score until the server
 * result arrives.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowScoreIncreaseAction : TVShowPlayerAction {
        public TVShowScoreIncreaseAction() : base(true) { }

        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.UseCheat1; } }

        public void StartPrediction(string a_id) {
            StartPrediction(a_id, null, 0);
        }
    }
}
