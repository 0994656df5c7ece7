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
