/*
 * Cheat action adding a fixed score; its prediction carries that score with no player message.
 */
namespace ShowLogic {
    public class TVShowScoreAddAction : TVShowPlayerAction {
        public TVShowScoreAddAction() : base(true) { }

        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.UseCheat2; } }

        public void StartPrediction(string a_id, int a_scoreAdd) {
            StartPrediction(a_id, null, a_scoreAdd);
        }
    }
}
