/*
 * Engine stand-in: Instantiate. A GameObject is cloned with its children and components; the
 * clone's serialized fields are copied, and references into the cloned hierarchy point at the
 * clones, as in the engine. Awake and OnEnable run once the clone is in place.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly HashSet<string> s_bookkeeping = new HashSet<string> { "m_gameObject", "m_awoken", "m_onEnableSent", "m_destroyed", "m_id", "m_parent", "Children", "ComponentList" };

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyComponent(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyComponent(pair.Key, pair.Value, map);
                }
            }
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            clone.SetActive(source.activeSelf);
            return component != null ? map[component] : clone;
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActive(false);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            if (source.transform is RectTransform)
            {
                clone.ReplaceTransform(new RectTransform());
            }
            map[source.transform] = clone.transform;
            foreach (Component component in source.ComponentList)
            {
                if (!(component is Transform) && !component.m_destroyed)
                {
                    Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                    clone.Attach(copy);
                    map[component] = copy;
                }
            }
            foreach (Transform child in source.transform.Children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
                childClone.SetActive(child.gameObject.activeSelf);
            }
            return clone;
        }

        private static void CopyComponent(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t.Assembly != typeof(Object).Assembly)
                {
                    continue;
                }
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!s_bookkeeping.Contains(field.Name) && !field.IsInitOnly)
                    {
                        field.SetValue(target, CopyEngineValue(field.GetValue(source), map));
                    }
                }
            }
            Serializer.CopyFields(source, target, map, 0);
        }

        // A clone gets its own copy of an engine component's arrays and small value objects, and
        // new events without the original's run-time listeners, as in the engine.
        private static object CopyEngineValue(object value, Dictionary<Object, Object> map)
        {
            Object engineObject = value as Object;
            Object mapped;
            if (engineObject != null)
            {
                return map.TryGetValue(engineObject, out mapped) ? mapped : value;
            }
            if (value is UnityEngine.Events.UnityEventBase)
            {
                return Activator.CreateInstance(value.GetType(), true);
            }
            if (value is Array)
            {
                return ((Array)value).Clone();
            }
            if (value != null && value.GetType().IsClass && value.GetType().Assembly == typeof(Object).Assembly && !(value is Delegate))
            {
                return s_memberwiseClone.Invoke(value, null);
            }
            return value;
        }
    }
}
