/*
 * Engine stand-in: missing art, a blank animation clip with a name, a length and its events
 * (in order of time).
 */
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
}
