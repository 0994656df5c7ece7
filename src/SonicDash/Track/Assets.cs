/*
 * Loads a game settings asset by its type, from Resources/Settings/<type name>; null when the game
 * ships none.
 */
using UnityEngine;

public static class Assets
{
    public static T Load<T>() where T : Object
    {
        return Resources.Load<T>("Settings/" + typeof(T).Name);
    }
}
