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

namespace Lorsalio.Core
{
}

namespace Interfaces
{
}

namespace HLNet
{
}

namespace NativePlugins
{
}

namespace SocialNetworkEngine
{
}

namespace SonicDash.Achievements
{
}

namespace SonicDash.Facebook
{
}

namespace MidaTixUtility
{
}

namespace MonoBehaviourExtension
{
}

namespace Utility
{
}

namespace TinyHLFSM
{
}

namespace Lorsalio.Networking.VendorService
{
}

namespace SonicDash.Extensions
{
}

namespace SonicDash.Ui
{
}

namespace SonicDash.Billing
{
}

namespace Lorsalio.Utils
{
}

namespace Lorsalio.Notifications
{
}

namespace SonicDash.UI.Animations
{
}

namespace SonicDash.UI.InputSchemes
{
}

namespace Lorsalio.Analytic
{
}

namespace SonicDash.UI.Managed
{
}

namespace SonicDash.Economy
{
}

namespace SonicDash.Core
{
}

namespace SonicDash.World
{
}

namespace SonicDash.UI.General
{
}
