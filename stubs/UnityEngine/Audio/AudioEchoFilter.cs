// Engine stand-in: AudioEchoFilter, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class AudioEchoFilter : Behaviour
    {
    }
}
