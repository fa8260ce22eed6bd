// Namespaces the show and energy files name in using lines; none of their types are called.
namespace Holders
{
}

namespace calc
{
}

namespace Series
{
}

namespace Quest
{
}
