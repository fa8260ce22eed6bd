// The utility namespace several city and quest files import; the helpers they call live elsewhere.
namespace RalviTraUtils
{
}
