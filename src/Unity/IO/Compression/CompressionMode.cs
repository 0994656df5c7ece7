/*
 * Decompress is 0 here, the reverse of the Ionic CompressionMode, so casting between the two swaps
 * their meaning.
 */
using System.Runtime.CompilerServices;

namespace Unity.IO.Compression
{
    public enum CompressionMode
    {
        Decompress,
        Compress
    }
}
