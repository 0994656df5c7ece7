using UnityEngine;

namespace SonicDash.Rings {
    /// <summary>
    /// Stores information for the sequence type of ring
    /// </summary>
    public class Sequence : MonoBehaviour {
        [SerializeField] Ring.Type m_type = Ring.Type.Blue; //Type which rings should be generated

        public Ring.Type Type { get { return m_type; } }
    }
}
