/*
 * The sprite behaviour of boss events. The in-run HUD shows whether a sprite with it is equipped
 * while a boss event runs.
 */
namespace SonicDash.SpriteBehaviour
{
    public class BossDamageMultiplier : SpriteBehaviour
    {
    }
}
