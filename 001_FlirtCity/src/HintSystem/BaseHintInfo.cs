/*
 * Hint data whose closeDelay, when above zero, auto-hides the hint.
 */
namespace HintSystem {

    public class BaseHintInfo {

        public BaseHintInfo(float time = 0) {
            closeDelay = time;
        }

        public float closeDelay { get; protected set; }
    }
}
