/*
 * Writes an HLNetObjectMap as JSON text and reads JSON text back into one: objects become
 * HLNetObjectMaps, arrays ArrayLists, whole numbers longs and other numbers doubles. A text
 * that is not JSON reads as null.
 */
using System.Collections;
using System.Text;
using System.Text.Json;

public static class HLNetJSONSerializer
{
    public static string Encode(HLNetObjectMap map)
    {
        return JsonSerializer.Serialize<object>(map);
    }

    public static T Decode<T>(byte[] json) where T : class
    {
        return Decode<T>(Encoding.UTF8.GetString(json));
    }

    public static T Decode<T>(string json) where T : class
    {
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return Read(document.RootElement) as T;
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static object Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                var map = new HLNetObjectMap();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    map[property.Name] = Read(property.Value);
                }
                return map;
            case JsonValueKind.Array:
                var list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(Read(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                long whole;
                if (element.TryGetInt64(out whole))
                {
                    return whole;
                }
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
