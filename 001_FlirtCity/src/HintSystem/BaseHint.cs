/*
 * Base hint popup that starts inactive, then on Show activates, fills its content and, if
 * closeDelay is positive, schedules its own hide on the shared Timer. Show cancels any pending
 * timed hide first, so showing again restarts the delay. The base OnShow completes at once, but
 * the base OnHide does nothing, so a subclass must call OnHidden to deactivate the hint and raise
 * OnHideEnd.
 */
using UnityEngine;

namespace HintSystem {

    public class BaseHint: MonoBehaviour {

        public BaseHintContent content;

        bool inited;

        void Awake() {
            if( !inited ) init();
        }

        /// <summary>
        /// Cancels the pending timed hide so the Timer does not call back into a destroyed object.
        /// </summary>
        protected void OnDestroy() {
            Singleton<Timer>.instance.Remove(OnHide);
            clear();
        }

        protected virtual void clear() {}

        void init() {
            inited = true;
            this.gameObject.SetActive(false);
            onInit();
        }

        protected virtual void onInit() {}

        public bool isShowing {
            get { return this.gameObject.activeSelf; }
        }

        public void Show(BaseHintInfo info) {
            if( !inited ) init();
            Singleton<Timer>.instance.Remove(OnHide);
            this.gameObject.SetActive(true);

            content.Show(info);
            if( info.closeDelay > 0 ) {
                Singleton<Timer>.instance.AddDelayCall(OnHide, info.closeDelay);
            }
            OnShow(info);
        }
  
        protected virtual void OnShow(BaseHintInfo info) {
            OnShown();
        }

        protected virtual void OnShown() {
            if( OnShowEnd != null ) OnShowEnd();
        }

        public event System.Action OnShowEnd;

        public void Hide() {
            Singleton<Timer>.instance.Remove(OnHide);
            OnHide();
        }   
     
        protected virtual void OnHide() {}

        protected virtual void OnHidden() {
            this.gameObject.SetActive(false);
            if( OnHideEnd != null ) OnHideEnd();
        }

        public event System.Action OnHideEnd;
    }
}
