/*
 * Engine stand-in: a running coroutine. Nested IEnumerators run as a stack; the value last
 * yielded decides when the coroutine goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal bool Finished;
        private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        private object m_waitingOn;
        private int m_waitFrame;
        private float m_waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            m_stack.Push(routine);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (m_waitingOn is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || m_waitFrame == Time.frameCount)
            {
                return false;
            }
            if (m_waitingOn is WaitForSeconds)
            {
                return Time.time >= m_waitUntil;
            }
            if (m_waitingOn is Coroutine)
            {
                return ((Coroutine)m_waitingOn).Finished;
            }
            if (m_waitingOn is AsyncOperation)
            {
                return ((AsyncOperation)m_waitingOn).isDone;
            }
            // Any other yielded value resumes on the next frame, including WaitForFixedUpdate,
            // which Unity resumes after the next physics step instead.
            return true;
        }

        internal void Step()
        {
            m_waitingOn = null;
            while (m_stack.Count > 0 && !Finished)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, Owner);
                    Finished = true;
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    m_stack.Push((IEnumerator)current);
                    continue;
                }
                m_waitingOn = current;
                m_waitFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    m_waitUntil = Time.time + ((WaitForSeconds)current).Seconds;
                }
                return;
            }
            Finished = true;
        }
    }
}
