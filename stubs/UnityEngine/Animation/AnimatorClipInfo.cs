// Engine stand-in: AnimatorClipInfo, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public struct AnimatorClipInfo
    {
    }
}
