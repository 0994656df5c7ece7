/*
 * Engine stand-in: the legacy animation component; no clip is played.
 */
namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        public bool Play()
        {
            return true;
        }
    }
}
