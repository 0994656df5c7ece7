// Engine stand-in: WaitForEndOfFrame, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
