/*
 * Engine stand-in: an event without arguments with real AddListener, RemoveListener and Invoke.
 */
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in Listeners())
            {
                ((UnityAction)listener)();
            }
        }
    }
}
