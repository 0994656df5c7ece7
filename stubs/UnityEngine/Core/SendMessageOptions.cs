// Engine stand-in: SendMessageOptions, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
