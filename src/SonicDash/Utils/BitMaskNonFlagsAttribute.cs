/*
 * Marks a BitFlags32 field holding a mask over the indices of a plain (non-flag) enum, for the
 * inspector to edit.
 */
using System;
using UnityEngine;

namespace SonicDash.Utils
{
    public class BitMaskNonFlagsAttribute : PropertyAttribute
    {
        public BitMaskNonFlagsAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; private set; }
    }
}
