/*
 * Theme contract that sets up scroll effects on a given NGUI scroll view.
 */
namespace FlirtCity.Appearance
{
    public interface IScrollViewTheme
    {
        void ConfigureScrollEffectsForScrollView(UIScrollView scrollView);
    }
}
