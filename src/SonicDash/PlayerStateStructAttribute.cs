/*
 * Marks a struct or class stored inside the player state: the save writes and reads every
 * instance field of it, private ones and property backing fields included.
 */
using System;

namespace SonicDash
{
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class)]
    public class PlayerStateStructAttribute : Attribute
    {
    }
}
