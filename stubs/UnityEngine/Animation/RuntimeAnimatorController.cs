/*
 * Engine stand-in: an animator's state machine as scene data: its clips, one state (and the trigger
 * leading to it) a clip, named after the clip; and the behaviours of its states by state name (a
 * state with behaviours may have no clip).
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public Dictionary<string, StateMachineBehaviour[]> stateBehaviours { get; } = new Dictionary<string, StateMachineBehaviour[]>();
    }
}
