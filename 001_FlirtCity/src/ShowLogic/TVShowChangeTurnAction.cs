/*
 * Action whose answer is just the new turn number. Parse skips the base class, so canUseAgain and
 * blockID keep their defaults.
 */
using SimpleJSON;

namespace ShowLogic {
    public class TVShowChangeTurnAction : TVShowAction {
        public TVShowChangeTurnAction() : base(false) { }

        public int turnNumber { get; private set; }

        public override TVShowActionType.E_List type { get { return TVShowActionType.E_List.ChangeTurn; } }

        public override void Parse(JSONNode a_json) {
            turnNumber = a_json["answer"].AsInt;
            isReady = true;
        }
    }
}
