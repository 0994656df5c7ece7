/*
 * Marks the shadow object of a character prefab loaded from asset bundles; StrippingHelper refers to
 * it so the build keeps the class.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour
{
}
