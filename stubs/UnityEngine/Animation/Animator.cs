/*
 * Engine stand-in: the animation state machine as a plain state holder. It keeps its parameters
 * (bools, floats, integers, triggers) by name hash and the state it is in. No clip is evaluated,
 * but playing a state of the controller (Play, or SetTrigger of the trigger leading to it) enters
 * it at the next animation step, after Update (EngineLoop calls RunEvents): the state left and the
 * state entered call their behaviours' OnStateExit and OnStateEnter, and the events of the state's
 * clip are sent to the scripts on the Animator's GameObject at their times. A state whose clip has
 * played its length goes back to the entry state (exiting); a state without a clip stays until
 * another is played. Switching the Animator off drops the clip playing.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_integers = new Dictionary<int, int>();
        private readonly HashSet<int> m_triggers = new HashSet<int>();
        private int? m_stateHash;
        private int? m_nextStateHash;
        private static readonly List<Animator> s_playing = new List<Animator>();
        private AnimationClip m_clip;
        private float m_clipStart;
        private int m_eventsSent;

        public bool logWarnings { get; set; } = true;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name)
        {
            // FNV-1a: stable across runs, as the engine's hash is.
            uint hash = 2166136261;
            foreach (char c in name ?? "")
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }

        public void SetBool(int id, bool value)
        {
            m_bools[id] = value;
        }

        public void SetFloat(int id, float value)
        {
            m_floats[id] = value;
        }

        public void SetInteger(int id, int value)
        {
            m_integers[id] = value;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            m_triggers.Add(id);
            if (FindClip(id) != null || FindBehaviours(id) != null)
            {
                PlayState(id);
            }
        }

        public void Play(string stateName)
        {
            Play(StringToHash(stateName), -1, 0.0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            PlayState(stateNameHash);
        }

        private void PlayState(int stateNameHash)
        {
            m_nextStateHash = stateNameHash;
            s_playing.Remove(this);
            s_playing.Add(this);
        }

        private AnimationClip FindClip(int stateNameHash)
        {
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
            foreach (AnimationClip clip in clips)
            {
                if (StringToHash(clip.name) == stateNameHash)
                {
                    return clip;
                }
            }
            return null;
        }

        private StateMachineBehaviour[] FindBehaviours(int? stateNameHash)
        {
            if (runtimeAnimatorController != null && stateNameHash.HasValue)
            {
                foreach (KeyValuePair<string, StateMachineBehaviour[]> state in runtimeAnimatorController.stateBehaviours)
                {
                    if (StringToHash(state.Key) == stateNameHash.Value)
                    {
                        return state.Value;
                    }
                }
            }
            return null;
        }

        internal static void RunEvents()
        {
            foreach (Animator animator in s_playing.ToArray())
            {
                if (animator == null || !animator.isActiveAndEnabled)
                {
                    s_playing.Remove(animator);
                    continue;
                }
                if (animator.m_nextStateHash.HasValue)
                {
                    animator.ExitState();
                    animator.m_stateHash = animator.m_nextStateHash;
                    animator.m_nextStateHash = null;
                    animator.m_clip = animator.FindClip(animator.m_stateHash.Value);
                    animator.m_clipStart = Time.time;
                    animator.m_eventsSent = 0;
                    animator.CallBehaviours(true);
                }
                while (animator.isActiveAndEnabled && animator.m_clip != null && animator.m_eventsSent < animator.m_clip.events.Length &&
                    animator.m_clip.events[animator.m_eventsSent].time <= Time.time - animator.m_clipStart)
                {
                    AnimationEvent clipEvent = animator.m_clip.events[animator.m_eventsSent++];
                    animator.gameObject.SendMessage(clipEvent.functionName, clipEvent.stringParameter, SendMessageOptions.RequireReceiver);
                }
                if (!animator.m_nextStateHash.HasValue && (animator.m_clip == null || Time.time - animator.m_clipStart >= animator.m_clip.length))
                {
                    if (animator.m_clip != null)
                    {
                        animator.ExitState();
                    }
                    s_playing.Remove(animator);
                }
            }
        }

        // Leaves the current state for the entry state.
        private void ExitState()
        {
            CallBehaviours(false);
            m_stateHash = null;
            m_clip = null;
        }

        private void CallBehaviours(bool enter)
        {
            foreach (StateMachineBehaviour behaviour in FindBehaviours(m_stateHash) ?? new StateMachineBehaviour[0])
            {
                try
                {
                    if (enter)
                    {
                        behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
                    }
                    else
                    {
                        behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e, this);
                }
            }
        }
    }
}
