/*
 * Hint data carrying a text message and an optional close delay.
 */
using UnityEngine;

namespace HintSystem {

    public class StringHintInfo: BaseHintInfo {
        public StringHintInfo(string message, float time = 0): base(time) {
            this.message = message;
        }
        public string message { get; private set; }
    }
}
