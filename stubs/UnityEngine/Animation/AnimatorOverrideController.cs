// Engine stand-in: AnimatorOverrideController, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }
}
