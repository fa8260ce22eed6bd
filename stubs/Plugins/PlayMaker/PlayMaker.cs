// Stand-in for the PlayMaker visual scripting plug-in: named by using lines only, none of its types are called.
namespace HutongGames.PlayMaker
{
}

namespace HutongGames.PlayMaker.Actions
{
}
