/*
 * Engine stand-in: the legacy animation component, a plain state holder.
 */
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}
