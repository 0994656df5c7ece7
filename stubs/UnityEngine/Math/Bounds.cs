/*
 * Engine stand-in: an axis-aligned box, as the trigger pass uses it.
 */
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_min;
        private Vector3 m_max;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_min = center - size * 0.5f;
            m_max = center + size * 0.5f;
        }

        public void Encapsulate(Vector3 point)
        {
            m_min = new Vector3(Mathf.Min(m_min.x, point.x), Mathf.Min(m_min.y, point.y), Mathf.Min(m_min.z, point.z));
            m_max = new Vector3(Mathf.Max(m_max.x, point.x), Mathf.Max(m_max.y, point.y), Mathf.Max(m_max.z, point.z));
        }

        public bool Intersects(Bounds other)
        {
            return m_min.x <= other.m_max.x && m_max.x >= other.m_min.x && m_min.y <= other.m_max.y && m_max.y >= other.m_min.y && m_min.z <= other.m_max.z && m_max.z >= other.m_min.z;
        }
    }
}
