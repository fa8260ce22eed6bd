/*
 * Theme contract that applies its styling to a given NGUI label.
 */
namespace FlirtCity.Appearance
{
    public interface ILabelTheme
    {
        void ConfigureLabel(UILabel label);
    }
}
