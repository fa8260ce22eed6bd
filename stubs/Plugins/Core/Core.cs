// Stands in for the "Core" namespace of an outside helper library: game files name it in using lines only.
namespace Core
{
}
