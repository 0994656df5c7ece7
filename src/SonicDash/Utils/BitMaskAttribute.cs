/*
 * Marks a field holding a mask of the flags of a flag enum, for the inspector to edit.
 */
using System;
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute
{
    public BitMaskAttribute(Type enumType)
    {
        EnumType = enumType;
    }

    public Type EnumType { get; private set; }
}
