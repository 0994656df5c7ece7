/*
 * Engine stand-in: the animation state machine as a plain state holder. It keeps its parameters
 * (bools, floats, integers, triggers) by name hash and the state last played. No clip is evaluated,
 * but playing a state (Play, or SetTrigger of the trigger leading to it) runs the events of its clip
 * in the controller: each is sent to the scripts on the Animator's GameObject at its time, after
 * Update (EngineLoop calls RunEvents). Switching the Animator off drops the clip playing.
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
        private int m_stateHash;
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
            PlayClip(id);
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
            m_stateHash = stateNameHash;
            PlayClip(stateNameHash);
        }

        private void PlayClip(int stateNameHash)
        {
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
            foreach (AnimationClip clip in clips)
            {
                if (StringToHash(clip.name) == stateNameHash)
                {
                    m_clip = clip;
                    m_clipStart = Time.time;
                    m_eventsSent = 0;
                    s_playing.Remove(this);
                    s_playing.Add(this);
                }
            }
        }

        internal static void RunEvents()
        {
            foreach (Animator animator in s_playing.ToArray())
            {
                while (animator != null && animator.isActiveAndEnabled && animator.m_eventsSent < animator.m_clip.events.Length &&
                    animator.m_clip.events[animator.m_eventsSent].time <= Time.time - animator.m_clipStart)
                {
                    AnimationEvent clipEvent = animator.m_clip.events[animator.m_eventsSent++];
                    animator.gameObject.SendMessage(clipEvent.functionName, clipEvent.stringParameter, SendMessageOptions.RequireReceiver);
                }
                if (animator == null || !animator.isActiveAndEnabled || animator.m_eventsSent == animator.m_clip.events.Length)
                {
                    s_playing.Remove(animator);
                }
            }
        }
    }
}
