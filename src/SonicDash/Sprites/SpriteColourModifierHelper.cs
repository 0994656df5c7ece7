/*
 * Empty MonoBehaviour component type, adding no behaviour of its own.
 */
namespace SonicDash.Sprites
{
    using UnityEngine;

    public class SpriteColourModifierHelper : MonoBehaviour
    {
    }
}
