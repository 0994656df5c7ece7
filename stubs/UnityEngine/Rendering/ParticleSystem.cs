/*
 * Engine stand-in: particles; nothing is shown.
 */
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
