/*
 * Bundles two button prefabs and a shop presenter as room initialization parameters.
 */
namespace House
{
    public struct RoomsInitParams
    {
        public CraftButtonView craftButtonPrefab;
        public House.Shop.HSPresenter presenter;
        public UIButton slotEditButtonPrefab;
    }
}
