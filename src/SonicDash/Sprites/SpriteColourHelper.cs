/*
 * Empty MonoBehaviour with no fields or methods of its own.
 */
namespace SonicDash.Sprites
{
    using UnityEngine;

    public class SpriteColourHelper : MonoBehaviour
    {
    }
}
