/*
 * Engine stand-in: sends the engine's messages (Awake, OnEnable, OnDisable, OnDestroy, ...) to
 * components by reflection, private methods included, as the engine does. An exception in a
 * message is logged and the caller goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Delivers the engine's lifecycle messages by reflection. Find walks the type and then its
    /// base types for an instance method of that name with at most one parameter, and caches the
    /// answer per type and name, including the null for a missing method. Send calls that method
    /// and starts any IEnumerator it returns as a coroutine. Awaken registers the script with
    /// EngineLoop before sending Awake. Activate and Deactivate walk the hierarchy depth first, and
    /// the m_onEnableSent flag keeps OnEnable and OnDisable strictly alternating.
    /// </summary>
    internal static class Messages
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_cache.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_cache[type] = methods;
            }
            MethodInfo method;
            if (!methods.TryGetValue(name, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethodDefinition)
                        {
                            method = candidate;
                            break;
                        }
                    }
                }
                methods[name] = method;
            }
            return method;
        }

        internal static object Call(Object target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
            {
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return null;
        }

        internal static bool Send(Object target, string name, object value)
        {
            if (Find(target.GetType(), name) == null)
            {
                return false;
            }
            object result = Call(target, name, value);
            MonoBehaviour behaviour = target as MonoBehaviour;
            if (result is IEnumerator && behaviour != null)
            {
                behaviour.StartCoroutine((IEnumerator)result);
            }
            return true;
        }

        internal static void Awaken(Component component)
        {
            if (component.m_awoken || component.m_destroyed)
            {
                return;
            }
            component.m_awoken = true;
            EngineLoop.Register(component);
            Send(component, "Awake", null);
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.enabled && !component.m_destroyed && component.gameObject.activeInHierarchy)
            {
                Enable(behaviour);
            }
        }

        internal static void Enable(Behaviour behaviour)
        {
            if (!behaviour.m_onEnableSent && !behaviour.m_destroyed)
            {
                behaviour.m_onEnableSent = true;
                Send(behaviour, "OnEnable", null);
            }
        }

        internal static void Disable(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null && behaviour.m_onEnableSent)
            {
                behaviour.m_onEnableSent = false;
                Send(behaviour, "OnDisable", null);
            }
        }

        internal static void Activate(GameObject gameObject)
        {
            if (!gameObject.activeInHierarchy || gameObject.m_destroyed)
            {
                return;
            }
            foreach (Component component in gameObject.ComponentList.ToArray())
            {
                if (!component.m_awoken)
                {
                    Awaken(component);
                }
                else if (component is Behaviour && ((Behaviour)component).enabled)
                {
                    Enable((Behaviour)component);
                }
            }
            foreach (Transform child in gameObject.transform.Children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            Deactivate(gameObject, true);
        }

        internal static void Deactivate(GameObject gameObject, bool checkActive)
        {
            if (checkActive && !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject.ComponentList.ToArray())
            {
                Disable(component);
                if (component is MonoBehaviour)
                {
                    EngineLoop.StopCoroutines((MonoBehaviour)component, c => true);
                }
            }
            foreach (Transform child in gameObject.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject, false);
                }
            }
        }
    }
}
