/*
 * Base for show actions built from server JSON. The constructor sets defaults (can be used again,
 * block 0), and Parse overwrites canUseAgain and blockID only when the answer object has those
 * keys, then marks the action ready.
 */
using SimpleJSON;

namespace ShowLogic {
    public abstract class TVShowAction : ITVShowAction {
        public abstract TVShowActionType.E_List type { get; }

        protected TVShowAction(bool a_isCheatUsing) {
            isCheatUsing = a_isCheatUsing;
            canUseAgain = true;
            blockID = 0;
        }

        public bool isCheatUsing { get; private set; }
        public bool canUseAgain { get; protected set; }
        public int blockID { get; protected set; }
        public bool isReady { get; protected set; }

        public virtual void Parse(JSONNode a_json) {
            JSONClass answer = a_json["answer"].AsObject;
            if (JsonUtils.HasKey(answer, "canUseAgain")) { canUseAgain = answer["canUseAgain"].AsBool; }
            if (JsonUtils.HasKey(answer, "block_id")) { blockID = answer["block_id"].AsInt; }
            isReady = true;
        }
    }
}
