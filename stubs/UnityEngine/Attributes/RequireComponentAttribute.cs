// Engine stand-in: RequireComponentAttribute, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponentAttribute(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
