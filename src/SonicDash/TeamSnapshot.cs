/*
 * A player's team as leaderboards show it: the characters and sprites in the three slots, the
 * sprite levels, VIP and the XP. The server keeps it packed into two numbers:
 * PlayerData1 = character of each slot (8 bits a slot), VIP (bit 24), XP (bits 32..63);
 * PlayerData2 = per slot 20 bits: sprite id + 1 (12 bits, 0 = empty) and sprite level (8 bits).
 */
using SonicDash.Constants;
using SonicDash.Inventory;
using SonicDash.Sprites;

namespace SonicDash
{
    public class TeamSnapshot
    {
        private const int SlotCount = 3;

        /// <summary>
        /// Each of the three slots holds a character, and optionally a sprite with its level.
        /// </summary>
        private CharacterDefines.Type[] m_characters = new CharacterDefines.Type[SlotCount];
        /// <summary>
        /// -1 marks an empty sprite slot, and then its level is -1 as well.
        /// </summary>
        private int[] m_sprites = { -1, -1, -1 };
        private int[] m_spriteLevels = { -1, -1, -1 };
        private bool m_vip;
        private int m_xp;

        public bool HasVip { get { return m_vip; } }
        public int XP { get { return m_xp; } }

        /// <summary>
        /// Slots outside 0..2 read as None, and the two sprite getters give -1 for them.
        /// </summary>
        public CharacterDefines.Type CharacterForSlot(int slot)
        {
            return slot >= 0 && slot < SlotCount ? m_characters[slot] : CharacterDefines.Type.None;
        }

        public int SpriteForSlot(int slot)
        {
            return slot >= 0 && slot < SlotCount ? m_sprites[slot] : -1;
        }

        public int SpriteLevelForSlot(int slot)
        {
            return slot >= 0 && slot < SlotCount ? m_spriteLevels[slot] : -1;
        }

        // Takes the team the player has now.
        public void SnapshotCurrentTeam()
        {
            PlayerState state = PlayerState.Instance;
            for (int slot = 0; slot < SlotCount; ++slot)
            {
                m_characters[slot] = state.GetCharacterSlot(slot);
                // With no sprite inventory present, every slot is stored as empty.
                SpriteInstance sprite = SpriteInventory.Instance != null ? SpriteInventory.Instance.GetSpriteInSlot(slot) : null;
                m_sprites[slot] = sprite != null ? sprite.Parent.UniqueId : -1;
                m_spriteLevels[slot] = sprite != null ? sprite.GetAbstractLevel() : -1;
            }
            m_vip = Vip.VipManager.Instance != null && Vip.VipManager.Instance.IsVip;
            m_xp = state.XP;
        }

        public CTNetTypes.PlayerSnapshot toServerSnapshot()
        {
            CTNetTypes.PlayerSnapshot snapshot = new CTNetTypes.PlayerSnapshot();
            for (int slot = 0; slot < SlotCount; ++slot)
            {
                // Each character takes the 8 bits at slot * 8, filling bits 0..23; only the low 8
                // bits of the type are kept.
                snapshot.PlayerData1 |= ((long)m_characters[slot] & 0xFF) << (slot * 8);
                // Stores id + 1 so that 0 can mean an empty slot; ids 0..4094 and levels 0..255
                // survive a round trip. For slot 1 with id 5 and level 3, the value is 6 | 3 << 12
                // = 12294, which is then shifted to bit 20.
                long sprite = ((long)(m_sprites[slot] + 1) & 0xFFF) | (((long)m_spriteLevels[slot] & 0xFF) << 12);
                // An empty slot writes 0 here, whatever its level.
                snapshot.PlayerData2 |= (m_sprites[slot] < 0 ? 0L : sprite) << (slot * 20);
            }
            snapshot.PlayerData1 |= (m_vip ? 1L : 0L) << 24;
            // XP fills the top 32 bits, above the VIP bit.
            snapshot.PlayerData1 |= (long)m_xp << 32;
            return snapshot;
        }

        public static TeamSnapshot fromServerSnapshot(CTNetTypes.PlayerSnapshot snapshot)
        {
            TeamSnapshot team = new TeamSnapshot();
            for (int slot = 0; slot < SlotCount; ++slot)
            {
                // Reverses the packing. Slot 1 reads 12294, giving id 6 - 1 = 5 and level 12294 >>
                // 12 = 3, while a stored 0 gives id -1 and level -1.
                team.m_characters[slot] = (CharacterDefines.Type)((snapshot.PlayerData1 >> (slot * 8)) & 0xFF);
                long sprite = (snapshot.PlayerData2 >> (slot * 20)) & 0xFFFFF;
                team.m_sprites[slot] = (int)(sprite & 0xFFF) - 1;
                team.m_spriteLevels[slot] = team.m_sprites[slot] < 0 ? -1 : (int)(sprite >> 12);
            }
            team.m_vip = ((snapshot.PlayerData1 >> 24) & 1) != 0;
            // The shift and the int cast give back the stored XP, negative values included.
            team.m_xp = (int)(snapshot.PlayerData1 >> 32);
            return team;
        }
    }
}
