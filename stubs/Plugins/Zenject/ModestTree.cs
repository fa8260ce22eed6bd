// Stand-in for the Zenject (ModestTree) library: named by a using line only, none of its types are called.
namespace ModestTree.Util
{
}
