/*
 * Behaviour type with no members; it adds nothing to SpriteBehaviour itself.
 */
namespace SonicDash.SpriteBehaviour
{
    public class SmashChanceBehaviour : SpriteBehaviour
    {
    }
}
