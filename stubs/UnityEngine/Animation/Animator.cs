/*
 * Engine stand-in: the animation state machine as a plain state holder. It keeps its parameters
 * (bools, floats, integers, triggers) by name hash and the state last played. No clip is evaluated.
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
        }
    }
}
