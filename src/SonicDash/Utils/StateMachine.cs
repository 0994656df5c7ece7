/*
 * A small state machine over an enum. The owner's methods Enter_<State>, Update_<State> and
 * Exit_<State> (private ones included) are found by name and called as the state changes and on
 * each Update. SetState only requests a change; UpdateStateChanges makes it, unless the request
 * asks for an immediate change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SonicDash.Utils
{
    public class StateMachine<T> where T : struct, Enum
    {
        private readonly object m_owner;
        private readonly Dictionary<string, MethodInfo> m_methods = new Dictionary<string, MethodInfo>();

        private T m_state;
        private T m_previousState;
        private T m_pendingState;
        private bool m_hasState;
        private bool m_hasPendingState;

        public StateMachine(object owner)
        {
            m_owner = owner;
        }

        public T getState()
        {
            return m_state;
        }

        public T getPreviousState()
        {
            return m_previousState;
        }

        // Requests a change to the given state; the same state is entered again.
        public void SetState(T state, bool immediate = false)
        {
            m_pendingState = state;
            m_hasPendingState = true;

            if (immediate)
            {
                UpdateStateChanges();
            }
        }

        // Makes the requested change: Exit_ of the old state, then Enter_ of the new one. With
        // followOn, a change requested from within Enter_ is made in the same call.
        public void UpdateStateChanges(bool followOn = true)
        {
            do
            {
                if (!m_hasPendingState)
                {
                    return;
                }

                m_hasPendingState = false;

                if (m_hasState)
                {
                    Call("Exit_", m_state);
                }

                m_previousState = m_state;
                m_state = m_pendingState;
                m_hasState = true;

                Call("Enter_", m_state);
            }
            while (followOn);
        }

        public void Update()
        {
            if (m_hasState)
            {
                Call("Update_", m_state);
            }
        }

        private void Call(string prefix, T state)
        {
            string name = prefix + state.ToString();
            MethodInfo method;

            if (!m_methods.TryGetValue(name, out method))
            {
                method = m_owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                m_methods[name] = method;
            }

            if (method != null)
            {
                method.Invoke(m_owner, null);
            }
        }
    }
}
