/*
 * Behaviour type with no members, adding nothing beyond SpriteBehaviour.
 */
namespace SonicDash.SpriteBehaviour
{
    public class SmashDurationBehaviour : SpriteBehaviour
    {
    }
}
