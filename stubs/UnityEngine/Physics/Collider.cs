/*
 * Engine stand-in: a collision shape as a plain state holder. TriggerPass sends the trigger
 * messages.
 */
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
