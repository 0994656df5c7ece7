/*
 * The kinds of sprite (the player's companions): used up in one run, or kept and levelled up.
 */
namespace SonicDash.Constants
{
    public static class SpriteDefines
    {
        public enum SpriteType
        {
            None,
            Consumable,
            Durable,
        }
    }
}
