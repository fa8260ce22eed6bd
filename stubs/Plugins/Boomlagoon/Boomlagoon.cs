// Stand-in for the Boomlagoon JSON library: named by using lines only, none of its types are called.
namespace Boomlagoon.JSON
{
}
