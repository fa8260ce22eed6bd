/*
 * Shows a StringHintInfo's message; other info types make the cast null.
 */
using UnityEngine;

namespace HintSystem {

    public class AnimatedHintContent: BaseHintContent {

        public UILabel messageLabel;

        public override void Show(BaseHintInfo info) {
            StringHintInfo _info = info as StringHintInfo;
            messageLabel.text = _info.message;
        }
    }
}
