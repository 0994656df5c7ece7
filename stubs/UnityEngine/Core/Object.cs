/*
 * Engine stand-in: the base of every engine object. Destroy is deferred to the end of the frame
 * (EngineLoop runs it), and a destroyed object compares equal to null as in the engine.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId = 1;
        private readonly int m_id = s_nextId++;
        private string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get
            {
                Component component = this as Component;
                return component != null && component.m_gameObject != null ? component.m_gameObject.name : m_name;
            }
            set
            {
                Component component = this as Component;
                if (component != null && component.m_gameObject != null)
                {
                    component.m_gameObject.name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0.0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                EngineLoop.ScheduleDestroy(obj, Time.time + t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }

        /// <summary>
        /// The body is empty in this stub, so the call has no effect, unlike Unity, which keeps the
        /// target's root object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, true, null, null);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.ComponentList)
                {
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }
    }
}
