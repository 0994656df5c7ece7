// Stand-in for outside libraries that files import but don't use: their namespaces alone.
namespace Prime31
{
}

namespace Sirenix.OdinInspector
{
}

namespace Boomlagoon.JSON
{
}

namespace Vectrosity
{
}

namespace UnityEngine.Assertions
{
}

namespace Totem
{
}

namespace Common.Utils
{
}
