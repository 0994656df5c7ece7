/*
 * Engine stand-in: an event in an animation clip; the Animator sends functionName (with the
 * stringParameter) to the scripts on its GameObject when the clip playing reaches time (seconds).
 */
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
    }
}
