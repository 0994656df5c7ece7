using SonicDash;
using SonicDash.Sprites;

namespace SonicDash
{
    /// <summary>
    /// Character state entry. Holds the character's upgrade level.
    /// </summary>
    [PlayerStateStruct]
    public struct CharacterState
    {
        /// <summary>
        /// Gets the upgrade level.
        /// </summary>
        /// <value>
        /// The upgrade level.
        /// </value>
        public int UpgradableLevel { get; private set; }

        /// <summary>
        /// Increases the upgrade level.
        /// </summary>
        public void IncreaseUpgradeLevel()
        {
            ++UpgradableLevel;
        }

        /// <summary>
        /// Decreases the upgrade level.
        /// </summary>
        public void DecreaseUpgradeLevel()
        {
            --UpgradableLevel;
        }

        /// <summary>
        /// Sets the level for upgrade.
        /// </summary>
        /// <param name="level">The level to set the upgrade to.</param>
        public void SetUpgradeLevel(int level)
        {
            UpgradableLevel = level;
        }
    }

    /// <summary>
    /// Packed sprite state entry. Combines a sprite definition with packed
    /// data.
    /// </summary>
    [PlayerStateStruct]
    public struct PackedSpriteState
    {
        /// <summary>
        /// Gets or sets the sprite.
        /// </summary>
        /// <value>
        /// The sprite.
        /// </value>
        public SpriteDefinition Sprite { get; set; }

        /// <summary>
        /// Gets or sets the packed data.
        /// </summary>
        /// <value>
        /// The packed data.
        /// </value>
        public int PackedData { get; set; }
    }
}
