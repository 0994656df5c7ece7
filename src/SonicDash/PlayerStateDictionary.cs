/*
 * The saved form of a PlayerState: one entry per state field (its name without "m_"), each value
 * the field as JSON text. The same dictionary is kept in the save file, sent to the server in
 * transactions and received back from it as the player's current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SonicDash
{
    /// <summary>
    /// Every conversion builds a new dictionary or PlayerState from scratch, so the entries of an
    /// instance are only read, by ToPlayerState, ToPlayerStateDataDictionary and Matches.
    /// </summary>
    public class PlayerStateDictionary : Dictionary<string, string>
    {
        /// <summary>
        /// Public and private instance fields are both taken, so private state and the backing
        /// fields of auto-properties are saved too, while static fields are left out.
        /// </summary>
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// One options object is shared by every call and carries the struct converter, so reading
        /// and writing always use the same rules.
        /// </summary>
        private static readonly JsonSerializerOptions s_options = CreateOptions();

        public PlayerStateDictionary()
        {
        }

        // Reads the state as the server sends it (an entry per field, each value JSON text).
        public static PlayerStateDictionary FromPlayerStateDataDictionary(IDictionary data)
        {
            PlayerStateDictionary dictionary = new PlayerStateDictionary();
            if (data != null)
            {
                foreach (DictionaryEntry entry in data)
                {
                    // Keys are turned into text with ToString, and a value that is not a string is
                    // stored as null.
                    dictionary[entry.Key.ToString()] = entry.Value as string;
                }
            }
            return dictionary;
        }

        public HLNetObjectMap ToPlayerStateDataDictionary()
        {
            HLNetObjectMap map = new HLNetObjectMap();
            foreach (KeyValuePair<string, string> entry in this)
            {
                // Entries are copied as they are, so the server receives each field's JSON text
                // unchanged.
                map[entry.Key] = entry.Value;
            }
            return map;
        }

        public static PlayerStateDictionary FromPlayerState(PlayerState state)
        {
            PlayerStateDictionary dictionary = new PlayerStateDictionary();
            foreach (FieldInfo field in typeof(PlayerState).GetFields(InstanceFields))
            {
                // The field's declared type picks the converter, so a field whose type is marked
                // [PlayerStateStruct] goes through StructConverter. For example, a field m_Rings
                // holding 5 becomes the entry "Rings" = "5".
                dictionary[KeyOf(field)] = JsonSerializer.Serialize(field.GetValue(state), field.FieldType, s_options);
            }
            return dictionary;
        }

        /// <summary>
        /// Builds a PlayerState from the entries; fields without an entry keep their new-profile value.
        /// </summary>
        public PlayerState ToPlayerState()
        {
            PlayerState state = new PlayerState();
            foreach (FieldInfo field in typeof(PlayerState).GetFields(InstanceFields))
            {
                string json;
                // An entry with no matching field is ignored, and a field with no entry keeps the
                // value the constructor gave it.
                if (TryGetValue(KeyOf(field), out json))
                {
                    field.SetValue(state, JsonSerializer.Deserialize(json, field.FieldType, s_options));
                }
            }
            return state;
        }

        public bool Matches(PlayerStateDictionary other)
        {
            // With equal counts, finding every key of this dictionary in the other means both hold
            // the same keys. A null argument gives false, and two empty dictionaries match.
            if (other == null || other.Count != Count)
            {
                return false;
            }
            foreach (KeyValuePair<string, string> entry in this)
            {
                string value;
                // The JSON text is compared, not the decoded values, so the two sides match only
                // when both were written the same way.
                if (!other.TryGetValue(entry.Key, out value) || value != entry.Value)
                {
                    return false;
                }
            }
            return true;
        }

        private static string KeyOf(FieldInfo field)
        {
            // "m_Rings" becomes "Rings" and "Level" stays "Level"; fields named "m_X" and "X"
            // would share a key, and the later one would overwrite the earlier.
            return field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
        }

        private static JsonSerializerOptions CreateOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            // Converters added here are asked before the built-in ones, so CanConvert decides
            // which types are written field by field.
            options.Converters.Add(new StructConverterFactory());
            return options;
        }

        // Writes the types marked [PlayerStateStruct] field by field.
        private class StructConverterFactory : JsonConverterFactory
        {
            public override bool CanConvert(Type typeToConvert)
            {
                return typeToConvert.GetCustomAttribute<PlayerStateStructAttribute>() != null;
            }

            public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
            {
                // T is only known at run time, so the generic converter is closed over the
                // requested type by reflection.
                return (JsonConverter)Activator.CreateInstance(typeof(StructConverter<>).MakeGenericType(typeToConvert));
            }
        }

        private class StructConverter<T> : JsonConverter<T>
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                // No constructor runs here, so a field that has no property in the JSON stays zero
                // or null, not its initializer value. A struct is boxed in value, so SetValue
                // changes that boxed copy, and the cast at the end returns the filled copy.
                object value = RuntimeHelpers.GetUninitializedObject(typeof(T));
                // ParseValue reads the whole current value and moves the reader past it, as Read
                // must.
                using (JsonDocument document = JsonDocument.ParseValue(ref reader))
                {
                    foreach (FieldInfo field in typeof(T).GetFields(InstanceFields))
                    {
                        JsonElement element;
                        // Property names must equal field names exactly, since the lookup is
                        // case-sensitive, and properties with no matching field are skipped.
                        if (document.RootElement.TryGetProperty(field.Name, out element))
                        {
                            // The same options are passed on, so a nested marked type is read
                            // field by field as well.
                            field.SetValue(value, element.Deserialize(field.FieldType, options));
                        }
                    }
                }
                return (T)value;
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                writer.WriteStartObject();
                foreach (FieldInfo field in typeof(T).GetFields(InstanceFields))
                {
                    // Raw field names are written with no "m_" removed, the same names Read looks
                    // up, so a value written here reads back the same.
                    writer.WritePropertyName(field.Name);
                    JsonSerializer.Serialize(writer, field.GetValue(value), field.FieldType, options);
                }
                writer.WriteEndObject();
            }
        }
    }
}
