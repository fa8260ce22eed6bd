// Namespaces that game files name in using lines although none of their types is called (the code
// that filled them is not part of this project). Declared empty so those using lines resolve.

namespace FlirtCity.Rasters17
{
}

namespace SimpleGameLogic
{
}

namespace Models
{
}

namespace tracking
{
}
