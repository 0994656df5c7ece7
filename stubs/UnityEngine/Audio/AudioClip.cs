/*
 * Engine stand-in: missing art, a blank sound with a name and a length.
 */
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
