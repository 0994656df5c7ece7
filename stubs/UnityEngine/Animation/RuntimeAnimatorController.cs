// Engine stand-in: RuntimeAnimatorController, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }
}
