/*
 * Engine stand-in: what the engine's serializer leaves in a new component's serialized fields
 * (public, or marked [SerializeField]): empty arrays and lists, new [Serializable] objects and ""
 * for strings. Engine-object references stay null, as an unassigned slot. Instantiate copies the
 * same fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops at this depth, which is shallower than Unity's serializer limit of 10
        /// levels.
        /// </summary>
        private const int MaxDepth = 7;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly)
                {
                    yield break;
                }
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = field.IsPublic || field.IsDefined(typeof(SerializeFieldAttribute), true);
                    if (marked && !field.IsInitOnly && !field.IsNotSerialized && IsSerializable(field.FieldType, true))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSerializable(Type type, bool allowCollections)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (allowCollections && type.IsArray && type.GetArrayRank() == 1)
            {
                return IsSerializable(type.GetElementType(), false);
            }
            if (allowCollections && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0], false);
            }
            return !type.IsAbstract && !type.IsInterface && !type.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(type)
                && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)) && !type.IsGenericType;
        }

        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        private static void ApplyDefaults(object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                object value = field.GetValue(target);
                Type type = field.FieldType;
                if (value == null)
                {
                    value = DefaultFor(type, depth);
                    field.SetValue(target, value);
                }
                else if (depth < MaxDepth && IsPlainSerializable(type))
                {
                    ApplyDefaults(value, depth + 1);
                }
            }
        }

        private static bool IsPlainSerializable(Type type)
        {
            return type.IsClass && type != typeof(string) && !type.IsArray && !typeof(Object).IsAssignableFrom(type) && !typeof(IList).IsAssignableFrom(type);
        }

        private static object DefaultFor(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (typeof(IList).IsAssignableFrom(type) || depth >= MaxDepth || !IsPlainSerializable(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return typeof(IList).IsAssignableFrom(type) ? Activator.CreateInstance(type) : null;
            }
            object created = Activator.CreateInstance(type, true);
            ApplyDefaults(created, depth + 1);
            return created;
        }

        /// <summary>Copies a serialized value, mapping engine objects through the clone map.</summary>
        internal static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            Object engineObject = value as Object;
            if (engineObject != null)
            {
                Object mapped;
                return map.TryGetValue(engineObject, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(value.GetType().GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(Copy(source.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    list.Add(Copy(item, map, depth + 1));
                }
                return list;
            }
            // A copied event starts with no listeners at all. Unity's Instantiate drops only the
            // listeners added at runtime and keeps the persistent calls set in the scene, and in
            // this stub those calls live in the same list.
            if (value is UnityEngine.Events.UnityEventBase && value.GetType().Assembly == typeof(Object).Assembly)
            {
                return Activator.CreateInstance(value.GetType(), true);
            }
            if (depth >= MaxDepth || value.GetType().Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            object result = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, result, map, depth + 1);
            return result;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, Copy(field.GetValue(source), map, depth));
            }
        }
    }
}
