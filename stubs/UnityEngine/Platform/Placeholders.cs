// Placeholder, to be replaced by the full stand-ins.
namespace UnityEngine
{
}
