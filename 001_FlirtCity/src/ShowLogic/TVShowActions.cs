/*
 * Queues show actions parsed from the server in arrival order. It has room for one locally
 * predicted player action, which stands in front of the queue until the server answer for it
 * arrives.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace ShowLogic {
    public class TVShowActions {
        private List<ITVShowAction> _actions;
        private TVShowPlayerAction _predictedAction;
        private TVShowActionFactory _factory;

        public TVShowActions(TVShowActionFactory factory) {
            _factory = factory;
            _actions = new List<ITVShowAction>();
        }

        public void Clear() {
            _actions.Clear();
            _predictedAction = null;
        }

        public bool hasActions { get { return _actions.Count > 0 || _predictedAction != null; } }

        public ITVShowAction currentAction {
            // A pending prediction is returned first. With none and an empty list, _actions[0]
            // throws, so check hasActions before reading.
            get { return _predictedAction != null ? _predictedAction : _actions[0]; }
        }

        public void SetPredictedAction(TVShowPlayerAction a_predictedAction) {
            _predictedAction = a_predictedAction;
        }

        /// <summary>
        /// Removes only the list head; a pending prediction is not affected.
        /// </summary>
        public void PopCurrentAction() {
            _actions.RemoveAt(0);
        }

        public void ParseActions(JSONNode a_json) {
            for (int i = 0; i < a_json.Count; i++) {
                AddAction(_factory.Create(a_json[i]));
            }
        }

        public void AddFinishCommand(string a_winnerID, int[] scores) {
            AddAction(new TVShowFinalAction(a_winnerID, scores));
        }

        /// <summary>
        /// With a pending prediction, the incoming server action's results are copied into it and
        /// the prediction object itself is queued, so references to it stay valid; the incoming
        /// object is then dropped.
        /// </summary>
        private void AddAction(ITVShowAction a_action) {
            if (_predictedAction != null) {
                _predictedAction.FinishPrediction(a_action as TVShowPlayerAction);
                _actions.Add(_predictedAction);
                _predictedAction = null;
            } else {
                _actions.Add(a_action);
            }
        }
    }
}
