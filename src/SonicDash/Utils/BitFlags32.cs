/*
 * A 32-bit set of flags, used for masks of enum values: flag enums set by value (set, isSet,
 * isAnySet) and plain enums set by index (isIndexSet, AllSelectedNonFlags).
 */
using System;

namespace SonicDash.Utils
{
    [Serializable]
    public struct BitFlags32
    {
        public int m_value;

        public BitFlags32(int value)
        {
            m_value = value;
        }

        public static explicit operator BitFlags32(int value)
        {
            return new BitFlags32(value);
        }

        // Every index of the enum T set (for a mask over a plain, non-flag enum).
        public static BitFlags32 AllSelectedNonFlags<T>() where T : struct, Enum
        {
            int count = EnumUtilities.GetCount<T>();
            return new BitFlags32(count >= 32 ? -1 : (1 << count) - 1);
        }

        public int ToInt()
        {
            return m_value;
        }

        public void set(int mask, bool value)
        {
            m_value = value ? (m_value | mask) : (m_value & ~mask);
        }

        public bool isSet(int mask)
        {
            return (m_value & mask) == mask;
        }

        public bool isAnySet(int mask)
        {
            return (m_value & mask) != 0;
        }

        public bool isIndexSet(int index)
        {
            return (m_value & (1 << index)) != 0;
        }

        public void setIndex(int index, bool value)
        {
            set(1 << index, value);
        }
    }
}
