/*
 * Binds a UI target (a label's text, an image, a visibility flag) to a source property, usually a
 * property of a page or widget script. While enabled the target follows the source each frame;
 * a source that has no value yet shows its [DefaultPropertyValue]. Switching the binding off lets
 * other code drive the target (per-character image replacement does).
 */
using UnityEngine;

namespace SonicDash.UI
{
    public class PropertyBinding : MonoBehaviour
    {
        [SerializeField]
        private PropertyReference m_source;
        [SerializeField]
        private PropertyReference m_target;

        private void LateUpdate()
        {
            UpdateTarget();
        }

        public void UpdateTarget()
        {
            object value = m_source.Get();
            if (value == null)
            {
                value = m_source.GetDefault();
            }
            m_target.Set(value);
        }
    }
}
