/*
 * Finish-show action built locally from the winner id and final scores rather than parsed, and
 * ready at once.
 */
namespace ShowLogic {
    public class TVShowFinalAction : ITVShowAction {
        public TVShowFinalAction(string a_winnerID, int[] scores) {
            winnerID = a_winnerID;
            this.scores = scores;
            isReady = true;
        }

        public string winnerID { get; private set; }
        public int[] scores { get; private set; }
        public TVShowActionType.E_List type { get { return TVShowActionType.E_List.FinishShow; } }
        public bool isReady { get; protected set; }
    }
}
