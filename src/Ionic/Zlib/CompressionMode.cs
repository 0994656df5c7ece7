/*
 * Two modes with implicit values: Compress is 0 and Decompress is 1.
 */
using System.Runtime.CompilerServices;

namespace Ionic.Zlib
{
    public enum CompressionMode
    {
        Compress,
        Decompress
    }
}
