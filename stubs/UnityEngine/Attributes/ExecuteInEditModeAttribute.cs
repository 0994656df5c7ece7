// Engine stand-in: ExecuteInEditModeAttribute, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditModeAttribute : Attribute
    {

    }
}
