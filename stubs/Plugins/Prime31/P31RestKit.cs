// Stand-in for Prime31's P31RestKit library: named by a using line only, none of its types are called.
namespace P31RestKit
{
}
