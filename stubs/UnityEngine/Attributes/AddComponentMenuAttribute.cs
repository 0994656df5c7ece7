// Engine stand-in: AddComponentMenuAttribute, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName)
        {
        }

        public AddComponentMenuAttribute(string menuName, int order)
        {
        }
    }
}
