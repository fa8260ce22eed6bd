/*
 * Window description for the translate-rate window. It carries the presenter that the window talks
 * to, and marks the window as single and not urgent.
 */
using RalviTraUtils;
using winSystem;

namespace FlirtCity.City.TranslateRate {

    public class TranslateRateInfo : BaseWindowInfo {
        public readonly ITranslateRatePresenter presenter;

        public override BaseWindow.EType windowType { get { return BaseWindow.EType.TranslateRate; } }
        protected override bool isSingle { get { return true; } }
        public override bool isUrgent { get { return false; } }

        public TranslateRateInfo(ITranslateRatePresenter presenter) {
            this.presenter = presenter;
        }
    }

}
