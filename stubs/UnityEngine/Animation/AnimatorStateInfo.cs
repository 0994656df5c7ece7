/*
 * Engine stand-in: what an Animator says about its current state: the state last played and how
 * far it has run, every state taking one second.
 */
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal const float StateLength = 1.0f;

        private readonly int m_nameHash;
        private readonly float m_normalizedTime;

        internal AnimatorStateInfo(int nameHash, float normalizedTime)
        {
            m_nameHash = nameHash;
            m_normalizedTime = normalizedTime;
        }

        public int shortNameHash
        {
            get { return m_nameHash; }
        }

        public float normalizedTime
        {
            get { return m_normalizedTime; }
        }

        public float length
        {
            get { return StateLength; }
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == m_nameHash;
        }
    }
}
