/*
 * Small shared helpers used across the game's scripts.
 */
using System.Collections;
using UnityEngine;

public static class Utilities
{
    // A wait that ignores Time.timeScale, for use while the game is paused or slowed.
    public static IEnumerator WaitForRealSeconds(float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
    }

    // Copies every field that a game class declares (engine base classes excluded) from one object
    // to another of the same type; arrays and lists get copies of their own.
    public static void DeepCopy_Slow(object from, object to)
    {
        for (System.Type type = from.GetType(); type != null && type.Assembly != typeof(Object).Assembly && type != typeof(object); type = type.BaseType)
        {
            foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            {
                object value = field.GetValue(from);
                if (value is System.Array)
                {
                    value = ((System.Array)value).Clone();
                }
                else if (value is IList && value.GetType().IsGenericType)
                {
                    value = System.Activator.CreateInstance(value.GetType(), value);
                }
                field.SetValue(to, value);
            }
        }
    }

    // The UTC time of a count of seconds since 1970.
    public static System.DateTime FromUnixTime(long unixTime)
    {
        return System.DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime;
    }

    // Puts a game object and all of its children on the named layer.
    public static void SetLayerRecursively(GameObject gameObject, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = layer;
        }
    }
}
