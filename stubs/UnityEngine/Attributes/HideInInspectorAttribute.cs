// Engine stand-in: HideInInspectorAttribute, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class HideInInspectorAttribute : Attribute
    {

    }
}
