/*
 * Five flush kinds, None through Finish, with implicit values 0 to 4.
 */
using System.Runtime.CompilerServices;

namespace Ionic.Zlib
{
    public enum FlushType
    {
        None,
        Partial,
        Sync,
        Full,
        Finish
    }
}
