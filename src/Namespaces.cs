// Namespaces that files import but that hold nothing of their own.
namespace Lorsalio.Encryption
{
}

namespace Lorsalio.Missions
{
}

namespace SonicDash.SplineTransformations
{
}

namespace SonicDash.SeasonTicket.Tracks
{
}

namespace SonicDash.Missions.Perks
{
}
