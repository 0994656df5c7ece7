/*
 * Engine stand-in: the list of listeners behind every UnityEvent. Listeners run in the order they
 * were added; the list is copied before a call, so a listener may add or remove listeners.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private readonly List<Delegate> m_listeners = new List<Delegate>();

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                m_listeners.Add(listener);
            }
        }

        protected void RemoveDelegate(Delegate listener)
        {
            int index = m_listeners.FindIndex(d => d.Equals(listener));
            if (index >= 0)
            {
                m_listeners.RemoveAt(index);
            }
        }

        protected Delegate[] Listeners()
        {
            return m_listeners.ToArray();
        }
    }
}
