/*
 * Empty MonoBehaviour base; the behaviour classes derive from it, and SpriteInstance stores one.
 */
namespace SonicDash.SpriteBehaviour
{
    using UnityEngine;

    public class SpriteBehaviour : MonoBehaviour
    {
    }
}
