// Engine stand-in: TouchPhase, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended = 3,
        Canceled
    }
}
