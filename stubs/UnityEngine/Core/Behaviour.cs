/*
 * Engine stand-in: a component that can be switched on and off. Turning it on or off sends
 * OnEnable or OnDisable when its GameObject is active.
 */
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_enabled = true;
        internal bool m_onEnableSent;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (m_gameObject == null || !m_gameObject.activeInHierarchy || !m_awoken)
                {
                    return;
                }
                if (value)
                {
                    Messages.Enable(this);
                }
                else
                {
                    Messages.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
        }
    }
}
