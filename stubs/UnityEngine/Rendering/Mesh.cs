// Engine stand-in: Mesh, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
    }
}
