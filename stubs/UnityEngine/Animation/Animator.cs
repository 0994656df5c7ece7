/*
 * Engine stand-in: the animation state machine as a plain state holder. It keeps its parameters
 * (bools, floats, integers, triggers) by name hash and the state last played with the time it
 * started; GetCurrentAnimatorStateInfo answers from that. No clip is evaluated.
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
        private float m_stateStartTime;
        private float m_stateStartNormalized;

        public float speed { get; set; } = 1.0f;
        public bool logWarnings { get; set; } = true;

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

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            m_bools[id] = value;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public bool GetBool(int id)
        {
            bool value;
            return m_bools.TryGetValue(id, out value) ? value : m_triggers.Contains(id);
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        public void SetFloat(int id, float value)
        {
            m_floats[id] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public float GetFloat(int id)
        {
            float value;
            return m_floats.TryGetValue(id, out value) ? value : 0.0f;
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        public void SetInteger(int id, int value)
        {
            m_integers[id] = value;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public int GetInteger(int id)
        {
            int value;
            return m_integers.TryGetValue(id, out value) ? value : 0;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void SetTrigger(int id)
        {
            m_triggers.Add(id);
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            m_triggers.Remove(id);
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
            m_stateStartTime = Time.time;
            m_stateStartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0.0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float normalizedTime = m_stateStartNormalized + (Time.time - m_stateStartTime) * speed / AnimatorStateInfo.StateLength;
            return new AnimatorStateInfo(m_stateHash, normalizedTime);
        }
    }
}
