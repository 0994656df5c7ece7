/*
 * Helpers for enums.
 */
using System;
using System.Linq;

namespace SonicDash.Utils
{
    public static class EnumUtilities
    {
        // The number of distinct values of T (names that alias another value are not counted).
        public static int GetCount<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<object>().Distinct().Count();
        }
    }
}
