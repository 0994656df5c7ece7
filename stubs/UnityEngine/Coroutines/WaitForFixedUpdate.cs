// Engine stand-in: WaitForFixedUpdate, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
