/*
 * Engine stand-in: the list of listeners behind every UnityEvent. Listeners run in the order they
 * were added; the list is copied before a call, so a listener may add or remove listeners. Each
 * listener also counts as one of the event's set (persistent) calls.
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

        // The calls a scene sets on an event are added here with AddListener, so every listener
        // counts as one of the event's set calls.
        public int GetPersistentEventCount()
        {
            return m_listeners.Count;
        }

        public Object GetPersistentTarget(int index)
        {
            return m_listeners[index].Target as Object;
        }

        public string GetPersistentMethodName(int index)
        {
            return m_listeners[index].Method.Name;
        }

        protected Delegate[] Listeners()
        {
            return m_listeners.ToArray();
        }
    }
}
