/*
 * Engine stand-in: an event in an animation clip; the Animator sends functionName, with
 * stringParameter (if any), to the scripts on its GameObject when the clip playing reaches time
 * (seconds).
 */
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float time { get; set; }
    }
}
