/*
 * Engine stand-in: fills an object's serialized fields from JSON by field name, as the engine's
 * JSON reader does: numbers, bools, strings, enums by name or number, arrays, lists, nested
 * [Serializable] classes and structs, and the engine's value types by their fields (a Vector3 as
 * {"x":..,"y":..,"z":..}). Fields missing from the JSON keep their values; references to engine
 * objects are not data and stay as they are.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class JsonFields
    {
        internal static void Overwrite(string json, object target)
        {
            JsonDocumentOptions options = new JsonDocumentOptions();
            options.AllowTrailingCommas = true;
            options.CommentHandling = JsonCommentHandling.Skip;
            using (JsonDocument document = JsonDocument.Parse(json, options))
            {
                Fill(document.RootElement, target);
            }
        }

        private static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            if (type.Assembly == typeof(Object).Assembly)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            }
            return Serializer.SerializedFields(type);
        }

        private static void Fill(JsonElement element, object target)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in FieldsOf(target.GetType()))
            {
                JsonElement value;
                if (element.TryGetProperty(field.Name, out value))
                {
                    field.SetValue(target, Read(value, field.FieldType, field.GetValue(target)));
                }
            }
        }

        private static object Read(JsonElement value, Type type, object existing)
        {
            if (value.ValueKind == JsonValueKind.Null || typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type == typeof(string))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
            if (type == typeof(bool))
            {
                return value.ValueKind == JsonValueKind.True || (value.ValueKind == JsonValueKind.Number && value.GetDouble() != 0.0);
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString(), true) : Enum.ToObject(type, value.GetInt64());
            }
            if (type.IsPrimitive)
            {
                string text = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                if (type == typeof(float) || type == typeof(double))
                {
                    return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                List<object> items = ReadItems(value, type.GetElementType());
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in ReadItems(value, type.GetGenericArguments()[0]))
                {
                    list.Add(item);
                }
                return list;
            }
            if (type.IsAbstract || type.IsInterface || value.ValueKind != JsonValueKind.Object)
            {
                return existing;
            }
            object instance = existing ?? Create(type);
            Fill(value, instance);
            return instance;
        }

        private static List<object> ReadItems(JsonElement value, Type elementType)
        {
            List<object> items = new List<object>();
            if (value.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in value.EnumerateArray())
                {
                    items.Add(Read(item, elementType, elementType.IsValueType ? Activator.CreateInstance(elementType) : null));
                }
            }
            return items;
        }

        private static object Create(Type type)
        {
            object instance = Activator.CreateInstance(type, true);
            if (type.Assembly != typeof(Object).Assembly)
            {
                Serializer.ApplyDefaults(instance);
            }
            return instance;
        }
    }
}
