// Stand-in for the DOTween tweening library: named by a using line only, none of its types are called.
namespace DG.Tweening
{
}
