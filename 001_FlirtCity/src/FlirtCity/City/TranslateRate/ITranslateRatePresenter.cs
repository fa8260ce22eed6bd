/*
 * Receives the rating window's clicks: a vote carrying points, close, and support.
 */
namespace FlirtCity.City.TranslateRate
{
    public interface ITranslateRatePresenter
    {
        void OnClickVote(int points);
        void OnClickClose();
        void OnClickSupport();
    }
}
