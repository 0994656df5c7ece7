/*
 * Engine stand-in: an animator's state machine as scene data: its clips, one state (and the trigger
 * leading to it) a clip, named after the clip.
 */
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}
