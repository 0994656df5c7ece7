/*
 * Names a sprite of the catalogue: its kind and its unique name. Saved in the player's sprite
 * inventory to find the sprite again.
 */
using SonicDash.Constants;

namespace SonicDash.Sprites
{
    [PlayerStateStruct]
    public struct SpriteDefinition
    {
        public SpriteDefinition(SpriteDefines.SpriteType type, string name)
        {
            Type = type;
            Name = name;
        }

        public SpriteDefines.SpriteType Type { get; private set; }
        public string Name { get; private set; }

        public void Reset()
        {
            Type = SpriteDefines.SpriteType.None;
            Name = string.Empty;
        }
    }
}
