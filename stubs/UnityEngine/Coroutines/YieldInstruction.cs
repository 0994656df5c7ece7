// Engine stand-in: YieldInstruction, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
