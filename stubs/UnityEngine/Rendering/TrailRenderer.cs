// Engine stand-in: TrailRenderer, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class TrailRenderer : Renderer
    {
    }
}
