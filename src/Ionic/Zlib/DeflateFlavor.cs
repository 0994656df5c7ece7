/*
 * Three internal flavors, Store, Fast and Slow, with implicit values 0 to 2.
 */
using System.Runtime.CompilerServices;

namespace Ionic.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }
}
