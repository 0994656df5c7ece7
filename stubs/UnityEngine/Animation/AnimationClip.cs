/*
 * Engine stand-in: missing art, a blank animation clip with a name and a length.
 */
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }
}
