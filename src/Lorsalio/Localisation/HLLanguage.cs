/*
 * Static access point that exposes language state, strings and utilities as settable properties.
 * It also has a private lookup that finds a language MonoBehaviour and remembers the GameObject
 * that holds it, so later lookups try that object first.
 */
using UnityEngine;

namespace Lorsalio.Localisation {
public class HLLanguage
{
    private static GameObject s_languageObject = null;

    // Managers and wrappers which HLLanguage makes available to client code
    public static HLLanguageState State
    {
        get;
        set;
    }

    public static HLLanguageStrings Strings
    {
        get;
        set;
    }

    public static HLLanguageUtilities Utilities
    {
        get;
        set;
    }

    // Attempt to locate the language behaviours. First tests the cached gameobject holding them, and then
    // performs a scene-wide search.
    private static BehaviourType FindLanguageBehaviour<BehaviourType>() where BehaviourType : MonoBehaviour
    {
        BehaviourType result = null;

        if (null != s_languageObject)
        {
            result = s_languageObject.GetComponent<BehaviourType>();
        }

        // A search of the whole scene runs when there is no cached object yet or the cached one
        // lacks this component type. A hit replaces the cache with the found object; a miss leaves
        // the cache as it was and returns null.
        if (null == result)
        {
            result = UnityEngine.Object.FindObjectOfType(typeof(BehaviourType)) as BehaviourType;
            if (null != result)
            {
                s_languageObject = result.gameObject;
            }
        }

        return result;
    }
}
}
