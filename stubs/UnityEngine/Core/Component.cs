/*
 * Engine stand-in: a part of a GameObject. The GetComponent family forwards to the GameObject.
 */
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            m_gameObject.SendMessage(methodName);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.BroadcastMessage(methodName, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            m_gameObject.BroadcastMessage(methodName, parameter, options);
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            Messages.Disable(this);
            if (m_awoken)
            {
                Messages.Send(this, "OnDestroy", null);
            }
            EngineLoop.Forget(this);
            base.DestroyNow();
        }
    }
}
