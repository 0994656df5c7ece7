using System;
using UnityEngine;

namespace SonicDash.UI
{
    /// <summary>
    /// An object that makes a key/value pair accessible in editor.
    /// </summary>
    [Serializable]
    public class NamedReference
    {
        /// <summary>
        /// The name of this reference.
        /// </summary>
        public String m_referenceName;

        /// <summary>
        /// The object referenced by this reference.
        /// </summary>
        public GameObject m_referenceValue;
    }
}
