// Engine stand-in: Projector, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
    }
}
