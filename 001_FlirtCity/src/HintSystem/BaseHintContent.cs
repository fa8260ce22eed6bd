/*
 * Runs the init hook on Awake; subclasses override Show to display info.
 */
using UnityEngine;

namespace HintSystem {

    public class BaseHintContent: MonoBehaviour {

        void Awake() {
            init();
        }

        protected virtual void init() {}

        public virtual void Show(BaseHintInfo info) {}
    }
}
