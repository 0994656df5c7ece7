/*
 * Four block states with implicit values 0 to 3, from NeedMore to FinishDone.
 */
using System.Runtime.CompilerServices;

namespace Ionic.Zlib
{
    internal enum BlockState
    {
        NeedMore,
        BlockDone,
        FinishStarted,
        FinishDone
    }
}
