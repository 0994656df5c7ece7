// Engine stand-in: UnityException, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
