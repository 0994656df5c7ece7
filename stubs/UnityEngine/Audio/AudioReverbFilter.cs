// Engine stand-in: AudioReverbFilter, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public sealed class AudioReverbFilter : Behaviour
    {
    }
}
