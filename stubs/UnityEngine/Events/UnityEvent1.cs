/*
 * Engine stand-in: an event with one argument with real AddListener and Invoke.
 */
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Listeners())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}
